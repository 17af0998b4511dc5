// Stand-in for the platform's single-thread scheduler: runs the queued actions one by one, in order, on its own thread.
using System;
using System.Collections.Concurrent;
using System.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Threading
{
  public class SingleThreadScheduler
  {
    private readonly BlockingCollection<Action> myQueue = new BlockingCollection<Action>();

    /// <summary>The thread stops taking actions when the lifetime ends; an action that throws is logged as an error
    /// under the scheduler's name, and the next one runs.</summary>
    public SingleThreadScheduler(Lifetime lifetime, string name)
    {
      var logger = Logger.GetLogger(name);
      new Thread(() =>
      {
        foreach (var action in myQueue.GetConsumingEnumerable())
        {
          try
          {
            action();
          }
          catch (Exception exception)
          {
            ILoggerEx.Error(logger, exception);
          }
        }
      }) {IsBackground = true, Name = name}.Start();
      lifetime.OnTermination(myQueue.CompleteAdding);
    }

    /// <summary>An action queued once the lifetime has ended (the queue closed, even between a check and the add) is dropped.</summary>
    public void Queue(Action action)
    {
      try
      {
        myQueue.Add(action);
      }
      catch (InvalidOperationException)
      {
      }
    }
  }
}
