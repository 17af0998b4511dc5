using System;
using JetBrains.Util.Concurrency;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>The tree model's lock, taken for writing while the view's children are changed.</summary>
  public class TreeModelLockWrapper
  {
    private readonly ReadWriteLock myLock;

    public TreeModelLockWrapper(ReadWriteLock @lock)
    {
      myLock = @lock;
    }

    public IDisposable UsingWriting() => myLock.WriteLock.Using();
  }
}
