// Stand-in for the platform's threading service, created as a component so that other components can take it: queued
// actions run on pool threads one after another, in the order they come due, each only while its lifetime lives.
using System;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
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

    private void Enqueue(Lifetime lifetime, Action action)
    {
      lock (myLock)
        myLast = myLast.ContinueWith(_ =>
        {
          if (lifetime.IsAlive)
            action();
        });
    }
  }
}
