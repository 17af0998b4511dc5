// Stand-in for the platform's key-value database in a folder (or in memory without one): open until the lifetime ends;
// its folder is deleted then when it is to be removed on close.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.PersistentMap
{
  public sealed class KeyValueDb : IKeyValueDb
  {
    public KeyValueDb(Lifetime lifetime, FileSystemPath folder)
    {
      Folder = folder;
      folder?.CreateDirectory();
      lifetime.OnTermination(() =>
      {
        if (RemoveOnClose && folder != null && folder.ExistsDirectory)
          folder.Delete();
      });
    }

    /// <summary>Where it is stored; null for one in memory.</summary>
    public FileSystemPath Folder { get; }

    public ISignal<KeyValueDbStatus> Status { get; } = new Signal<KeyValueDbStatus>();

    public bool RemoveOnClose { get; set; }
  }
}
