// Stand-in for the platform's single-thread scheduler: runs the queued actions one by one, in order, on its own thread.
using System;
using System.Collections.Concurrent;
using System.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Threading
{
  public class SingleThreadScheduler
  {
    private readonly BlockingCollection<Action> myQueue = new BlockingCollection<Action>();

    /// <summary>The thread stops taking actions when the lifetime ends.</summary>
    public SingleThreadScheduler(Lifetime lifetime, string name)
    {
      new Thread(() =>
      {
        foreach (var action in myQueue.GetConsumingEnumerable())
          action();
      }) {IsBackground = true, Name = name}.Start();
      lifetime.OnTermination(myQueue.CompleteAdding);
    }

    public void Queue(Action action)
    {
      if (!myQueue.IsAddingCompleted)
        myQueue.Add(action);
    }
  }
}
