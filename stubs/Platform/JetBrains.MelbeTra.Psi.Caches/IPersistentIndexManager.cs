// Stand-in for the platform's manager of a solution's persistent indexes: the maps of the caches, each under its id.
using JetBrains.Lifetimes;
using JetBrains.Util.PersistentMap;

namespace JetBrains.MelbeTra.Psi.Caches
{
  public interface IPersistentIndexManager
  {
    OptimizedPersistentSortedMap<TKey, TValue> GetPersistentMap<TKey, TValue>(Lifetime lifetime, string id,
      IUnsafeMarshaller<TKey> keyMarshaller, IUnsafeMarshaller<TValue> valueMarshaller);
  }
}
