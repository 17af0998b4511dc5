// Stand-in for the platform's threading service, created as a component so that other components can take it: queued
// actions run on pool threads one after another, in the order they come due, each only while its lifetime lives. The
// main thread is the one that creates the service; its dispatcher runs what is queued there.
using System;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Threading
{
  [ShellComponent]
  public sealed class ShellThreading : IThreading, ITaskHost
  {
    private readonly object myLock = new object();
    private Task myLast = Task.CompletedTask;

    public ITaskHost Tasks => this;

    public void Queue(Lifetime lifetime, Action action, TaskPriority priority) => Enqueue(lifetime, action);

    public void QueueAt(Lifetime lifetime, string name, TimeSpan delay, Action action) =>
      Task.Delay(delay).ContinueWith(_ => Enqueue(lifetime, action));

    /// <summary>The main thread's dispatcher: the one it has already (the shell locks', say), else a new one.</summary>
    public JetDispatcher Dispatcher { get; } = JetDispatcher.Current ?? new JetDispatcher();

    public void Queue(Lifetime lifetime, string name, Action action) => Dispatcher.BeginInvoke(name, () =>
    {
      if (lifetime.IsAlive)
        action();
    });

    public void ExecuteOrQueue(string name, Action action)
    {
      if (Dispatcher.CheckAccess())
        action();
      else
        Dispatcher.BeginInvoke(name, action);
    }

    public void ExecuteOrQueue(Lifetime lifetime, string name, Action action) => ExecuteOrQueue(name, () =>
    {
      if (lifetime.IsAlive)
        action();
    });

    public void AssertMainThread() => Dispatcher.AssertAccess();

    private void Enqueue(Lifetime lifetime, Action action)
    {
      lock (myLock)
        myLast = myLast.ContinueWith(_ =>
        {
          if (lifetime.IsAlive)
            action();
        });
    }

    public ReentrancyGuard ReentrancyGuard { get; } = new ReentrancyGuard();

    public ThreadManager ThreadManager { get; } = new ThreadManager();
  }
}
