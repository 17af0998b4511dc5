// Stand-in for the platform's threading of a program's main thread: what is queued runs on the thread that made it,
// while that thread runs its dispatcher; queued work runs only while its lifetime and the invocator's live.
using System;
using System.Threading.Tasks;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Threading
{
  public sealed class Invocator : IThreading
  {
    private readonly Lifetime myLifetime;

    public Invocator(Lifetime lifetime)
    {
      myLifetime = lifetime;
    }

    public JetDispatcher Dispatcher { get; } = new JetDispatcher();

    public ITaskHost Tasks => throw new NotSupportedException("The main thread's invocator runs no background tasks");

    public void QueueAt(Lifetime lifetime, string name, TimeSpan delay, Action action) =>
      Task.Delay(delay).ContinueWith(_ => Queue(lifetime, name, action));

    public void Queue(Lifetime lifetime, string name, Action action) => Dispatcher.BeginInvoke(name, () =>
    {
      if (lifetime.IsAlive && myLifetime.IsAlive)
        action();
    });

    public void ExecuteOrQueue(string name, Action action) => ExecuteOrQueue(Lifetime.Eternal, name, action);

    public void ExecuteOrQueue(Lifetime lifetime, string name, Action action)
    {
      if (Dispatcher.CheckAccess() && lifetime.IsAlive && myLifetime.IsAlive)
        action();
      else
        Queue(lifetime, name, action);
    }

    public void AssertMainThread() => Dispatcher.AssertAccess();

    public ReentrancyGuard ReentrancyGuard { get; } = new ReentrancyGuard();

    public ThreadManager ThreadManager { get; } = new ThreadManager();
  }
}
