// Stand-in for the platform's manager of a solution's persistent indexes: each map is a file of the caches' folder,
// named by its id, so a map asked for again after its lifetime ended (e.g. the solution opened again) has what it held.
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.MelbeTra.Psi.Caches
{
  public class PersistentIndexManager : IPersistentIndexManager
  {
    private readonly FileSystemPath myFolder;

    public PersistentIndexManager(FileSystemPath folder)
    {
      myFolder = folder;
    }

    public OptimizedPersistentSortedMap<TKey, TValue> GetPersistentMap<TKey, TValue>(Lifetime lifetime, string id,
      IUnsafeMarshaller<TKey> keyMarshaller, IUnsafeMarshaller<TValue> valueMarshaller) =>
      new OptimizedPersistentSortedMap<TKey, TValue>(lifetime, myFolder.Combine(id).FullPath, keyMarshaller, valueMarshaller);
  }
}
