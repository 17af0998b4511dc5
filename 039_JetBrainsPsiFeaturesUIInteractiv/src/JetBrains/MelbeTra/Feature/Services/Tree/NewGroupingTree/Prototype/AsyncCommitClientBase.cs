using System;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.GroupingEvents;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>
  /// Work that runs once the documents are committed, while its lifetime lasts; work that is interrupted is asked for
  /// again through its grouping event.
  /// </summary>
  public abstract class AsyncCommitClientBase : IAsyncCommitClient
  {
    private readonly Lifetime myLifetime;
    private readonly IGroupingEvent myRetryEvent;
    protected readonly IShellLocks myLocks;

    protected AsyncCommitClientBase(Lifetime lifetime, IGroupingEvent retryEvent, IShellLocks locks)
    {
      myLifetime = lifetime;
      myRetryEvent = retryEvent;
      myLocks = locks;
    }

    protected abstract void Run();

    public Action BeforeCommit() => () =>
    {
      if (!myLifetime.IsAlive)
        return;
      try
      {
        Run();
      }
      catch (OperationCanceledException)
      {
        OnInterrupt();
      }
    };

    public void OnInterrupt() => myRetryEvent.Fire();
  }
}
