using System;
using JetBrains.Util.Concurrency;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>
  /// The stored model's lock of writers: once it is taken, the action after taking runs; before it is let go, the action
  /// before letting go.
  /// </summary>
  public class BackendLock : IPrototypeTreeModelLock
  {
    private readonly ISync myWriteLock;
    private readonly Action myAfterAcquired;
    private readonly Action myBeforeReleased;

    public BackendLock(ISync writeLock, Action afterAcquired, Action beforeReleased)
    {
      myWriteLock = writeLock;
      myAfterAcquired = afterAcquired;
      myBeforeReleased = beforeReleased;
    }

    public bool TryEnterWriting()
    {
      if (!myWriteLock.TryEnter())
        return false;
      myAfterAcquired();
      return true;
    }

    public void ExitWriting()
    {
      try
      {
        myBeforeReleased();
      }
      finally
      {
        myWriteLock.Exit();
      }
    }

    public IDisposable UsingWriting()
    {
      var cookie = myWriteLock.Using();
      myAfterAcquired();
      return JetBrains.DataFlow.Disposable.CreateAction(() =>
      {
        try
        {
          myBeforeReleased();
        }
        finally
        {
          cookie.Dispose();
        }
      });
    }
  }
}
