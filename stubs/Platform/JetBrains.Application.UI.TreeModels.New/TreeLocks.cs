// Stand-in for the platform's locks of tree models: the lock of a model's items.
using JetBrains.Application.Threading;
using JetBrains.Util.Concurrency;

namespace JetBrains.Application.UI.TreeModels.New
{
  public static class TreeLocks
  {
    /// <summary>A new lock of a model's items, taken inside the shell's locks.</summary>
    public static NoContentLockInsideReadWriteLock CreateModelLock(IShellLocks locks) => new NoContentLockInsideReadWriteLock();
  }
}
