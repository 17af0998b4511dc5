// Stand-in for the platform's awaiter that continues on a task scheduler.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Lifetimes;

namespace JetBrains.Util.Concurrency.Threading.Tasks
{
  /// <summary>An awaitable that goes on with the awaiting code on the scheduler, as a task of it, while the lifetime
  /// lives; a completed awaiter goes on at once where it is.</summary>
  public readonly struct SchedulerAwaiter : INotifyCompletion
  {
    private readonly Lifetime myLifetime;
    private readonly TaskScheduler myScheduler;
    private readonly TaskCreationOptions myOptions;

    public SchedulerAwaiter(Lifetime lifetime, TaskScheduler scheduler)
      : this(lifetime, scheduler, null, TaskCreationOptions.None, false)
    {
    }

    /// <summary>The name is for reading only.</summary>
    public SchedulerAwaiter(Lifetime lifetime, TaskScheduler scheduler, string name, TaskCreationOptions options, bool completed)
    {
      myLifetime = lifetime;
      myScheduler = scheduler;
      myOptions = options;
      IsCompleted = completed;
    }

    public bool IsCompleted { get; }

    public SchedulerAwaiter GetAwaiter() => this;

    public void GetResult()
    {
    }

    public void OnCompleted(Action continuation)
    {
      var lifetime = myLifetime;
      Task.Factory.StartNew(() =>
      {
        if (lifetime.IsAlive)
          continuation();
      }, CancellationToken.None, myOptions, myScheduler);
    }
  }
}
