// Stand-in for the platform's helpers that start tasks of the application's task host where a Scheduling says: the
// main thread's ones on the dispatcher of the threading service that hosts the tasks (tasks there run in the order
// queued, whatever their priority), the free-threaded ones on the pool. A task whose lifetime has ended before it
// starts is cancelled.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Threading.Tasks
{
  public static class ITaskHostEx2
  {
    public static Task StartNew(this ITaskHost host, Lifetime lifetime, Scheduling scheduling, Action action) =>
      Start(host, lifetime, scheduling, () =>
      {
        action();
        return true;
      });

    /// <summary>As above: the priority orders no task here.</summary>
    public static Task StartNew(this ITaskHost host, Lifetime lifetime, Scheduling scheduling, TaskPriority priority, Action action) =>
      StartNew(host, lifetime, scheduling, action);

    /// <summary>Runs the asynchronous function; the task returned ends with the one the function gives.</summary>
    public static Task StartNew(this ITaskHost host, Lifetime lifetime, Scheduling scheduling, Func<Task> action) =>
      Start(host, lifetime, scheduling, action).Unwrap();

    /// <summary>Runs the function; the task returned ends with its result.</summary>
    public static Task<T> StartNew<T>(this ITaskHost host, Lifetime lifetime, Scheduling scheduling, Func<T> function) =>
      Start(host, lifetime, scheduling, function);

    /// <summary>Runs the asynchronous function; the task returned ends with the one the function gives.</summary>
    public static Task<T> StartNew<T>(this ITaskHost host, Lifetime lifetime, Scheduling scheduling, Func<Task<T>> action) =>
      Start(host, lifetime, scheduling, action).Unwrap();

    public static Task Run(this ITaskHost host, Lifetime lifetime, Scheduling scheduling, Action action) =>
      StartNew(host, lifetime, scheduling, action);

    /// <summary>Runs the function; its result is the task's, even when it is a task itself.</summary>
    public static Task<T> Run<T>(this ITaskHost host, Lifetime lifetime, Scheduling scheduling, Func<T> function) =>
      Start(host, lifetime, scheduling, function);

    /// <summary>Awaiting it goes on where the scheduling says, after what is queued there already.</summary>
    public static SchedulerAwaiter YieldTo(this ITaskHost host, Lifetime lifetime, Scheduling scheduling = Scheduling.MainDispatcher, TaskPriority priority = TaskPriority.Normal) =>
      new SchedulerAwaiter(lifetime, GetScheduler(host, scheduling), null, host);

    /// <summary>As YieldTo, but goes on at once when the caller already runs where the scheduling says.</summary>
    public static SchedulerAwaiter YieldToIfNeeded(this ITaskHost host, Lifetime lifetime, Scheduling scheduling = Scheduling.MainDispatcher)
    {
      var scheduler = GetScheduler(host, scheduling);
      var here = scheduling == Scheduling.FreeThreaded
        ? Thread.CurrentThread.IsThreadPoolThread
        : GetDispatcher(host).CheckAccess();
      return new SchedulerAwaiter(lifetime, scheduler, here);
    }

    /// <summary>Awaiting it goes on on the main thread after what is queued there already.</summary>
    public static SchedulerAwaiter Yield(this ITaskHost host, Lifetime lifetime) => YieldTo(host, lifetime, Scheduling.MainDispatcher);

    private static Task<T> Start<T>(ITaskHost host, Lifetime lifetime, Scheduling scheduling, Func<T> function) =>
      Task.Factory.StartNew(() =>
      {
        if (!lifetime.IsAlive)
          throw new OperationCanceledException("The lifetime of the task has ended.");
        return function();
      }, CancellationToken.None, TaskCreationOptions.DenyChildAttach, GetScheduler(host, scheduling));

    internal static TaskScheduler GetScheduler(ITaskHost host, Scheduling scheduling)
    {
      if (scheduling == Scheduling.FreeThreaded)
        return TaskScheduler.Default;
      return new JetDispatcherTaskScheduler(GetDispatcher(host));
    }

    private static JetDispatcher GetDispatcher(ITaskHost host)
    {
      return (host as IThreading)?.Dispatcher ?? (host as ShellLocks.MainThreadTasks)?.Dispatcher ??
             throw new NotSupportedException("This task host has no main thread.");
    }

    /// <summary>An awaitable that goes on with the awaiting code as a task of the scheduler; when the lifetime has
    /// ended by then, the await throws that it was cancelled.</summary>
    public readonly struct SchedulerAwaiter : INotifyCompletion
    {
      private readonly Lifetime myLifetime;
      private readonly TaskScheduler myScheduler;

      /// <summary>The name is for reading only; the host is the one the awaiter came from.</summary>
      public SchedulerAwaiter(Lifetime lifetime, TaskScheduler scheduler, string name, ITaskHost host)
      {
        myLifetime = lifetime;
        myScheduler = scheduler;
      }

      private readonly bool myCompleted;

      internal SchedulerAwaiter(Lifetime lifetime, TaskScheduler scheduler, bool completed)
      {
        myLifetime = lifetime;
        myScheduler = scheduler;
        myCompleted = completed;
      }

      public bool IsCompleted => myCompleted;

      public SchedulerAwaiter GetAwaiter() => this;

      public void GetResult()
      {
        if (!myLifetime.IsAlive)
          throw new OperationCanceledException("The lifetime of the awaiter has ended.");
      }

      public void OnCompleted(Action continuation) =>
        Task.Factory.StartNew(continuation, CancellationToken.None, TaskCreationOptions.DenyChildAttach, myScheduler);
    }
  }
}
