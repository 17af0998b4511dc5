// Stand-in for the platform's threading service of the application: its queue of background tasks, and actions queued
// to run later; its dispatcher, which runs actions on the main thread.
using System;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Threading
{
  public interface IThreading
  {
    ITaskHost Tasks { get; }

    /// <summary>Runs the action after the delay unless the lifetime has ended by then; the name is for reading only.</summary>
    void QueueAt(Lifetime lifetime, string name, TimeSpan delay, Action action);

    /// <summary>The dispatcher of the main thread, the one that created the service.</summary>
    JetDispatcher Dispatcher { get; }

    /// <summary>Runs the action on the main thread later, unless the lifetime has ended by then.</summary>
    void Queue(Lifetime lifetime, string name, Action action);

    /// <summary>Runs the action at once on the main thread, else queues it there.</summary>
    void ExecuteOrQueue(string name, Action action);

    /// <summary>As ExecuteOrQueue, and only while the lifetime lives.</summary>
    void ExecuteOrQueue(Lifetime lifetime, string name, Action action);

    /// <summary>Throws off the main thread.</summary>
    void AssertMainThread();

    /// <summary>The guard that the model's changes run under, one at a time.</summary>
    ReentrancyGuard ReentrancyGuard { get; }

    /// <summary>Runs tasks on threads of their own.</summary>
    ThreadManager ThreadManager { get; }
  }
}
