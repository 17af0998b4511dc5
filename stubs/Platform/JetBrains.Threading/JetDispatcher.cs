// Stand-in for the platform's dispatcher of a thread: actions queued to it from any thread run on its thread, one after
// another in the order queued, while that thread runs the dispatcher (the application host does so on its main thread).
using System;
using System.Collections.Generic;
using System.Threading;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Threading
{
  public sealed class JetDispatcher
  {
    [ThreadStatic] private static JetDispatcher ourCurrent;

    private readonly Thread myThread = Thread.CurrentThread;
    private readonly Queue<Action> myQueue = new Queue<Action>();
    private readonly AutoResetEvent myQueued = new AutoResetEvent(false);

    /// <summary>The dispatcher of the calling thread.</summary>
    public JetDispatcher()
    {
      ourCurrent = this;
    }

    /// <summary>The dispatcher last made on the calling thread; null when none was.</summary>
    public static JetDispatcher Current => ourCurrent;

    /// <summary>A dispatcher of a thread of its own, which runs it until the lifetime ends; the name is the thread's.</summary>
    public static JetDispatcher CreateDispatcherThread(JetBrains.Lifetimes.Lifetime lifetime, string name)
    {
      JetDispatcher dispatcher = null;
      var stop = new ManualResetEvent(false);
      using (var made = new ManualResetEvent(false))
      {
        new Thread(() =>
        {
          dispatcher = new JetDispatcher();
          made.Set();
          dispatcher.RunUntil(stop);
        }) {Name = name, IsBackground = true}.Start();
        made.WaitOne();
      }
      lifetime.OnTermination(() => stop.Set());
      return dispatcher;
    }

    /// <summary>A task scheduler whose tasks run on this dispatcher.</summary>
    public JetBrains.Application.Threading.Tasks.JetDispatcherTaskScheduler GetTaskScheduler() => new JetBrains.Application.Threading.Tasks.JetDispatcherTaskScheduler(this);

    /// <summary>The dispatcher of the calling thread, made now when it has none.</summary>
    public static JetDispatcher CurrentDispatcher => ourCurrent ?? new JetDispatcher();

    /// <summary>The thread whose queue the dispatcher runs.</summary>
    public Thread Thread => myThread;

    public bool CheckAccess() => Thread.CurrentThread == myThread;

    public void AssertAccess()
    {
      if (!CheckAccess())
        throw new InvalidOperationException($"This must run on the thread {myThread.ManagedThreadId}, not {Thread.CurrentThread.ManagedThreadId}.");
    }

    /// <summary>Queues the action; the name is for reading only.</summary>
    public void BeginInvoke(string name, Action action)
    {
      lock (myQueue)
        myQueue.Enqueue(action);
      myQueued.Set();
    }

    /// <summary>Queues the action, which runs only if the lifetime has not ended by then; the name is for reading only.</summary>
    /// <summary>As BeginInvoke; the priority is the queue's, which the stand-in keeps in order.</summary>
    public void BeginInvoke(string name, Action action, TaskPriority priority) => BeginInvoke(name, action);

    public void BeginInvoke(JetBrains.Lifetimes.Lifetime lifetime, string name, Action action) => BeginInvoke(name, () =>
    {
      if (lifetime.IsAlive)
        action();
    });

    /// <summary>As BeginInvoke with a lifetime; the priority is the queue's, which the stand-in keeps in order.</summary>
    public void BeginInvoke(JetBrains.Lifetimes.Lifetime lifetime, string name, Action action, TaskPriority priority) =>
      BeginInvoke(lifetime, name, action);

    /// <summary>Runs the action now on the dispatcher's thread, else queues it; the name is for reading only.</summary>
    public void BeginOrInvoke(string name, Action action)
    {
      if (CheckAccess())
        action();
      else
        BeginInvoke(name, action);
    }

    /// <summary>Runs the action on the dispatcher's thread and waits for it, at the default priority.</summary>
    public void Invoke(string name, Action action) => Invoke(name, action, TaskPriority.Default);

    /// <summary>Runs the action on the dispatcher's thread and waits for it; what it throws is thrown here.</summary>
    public void Invoke(string name, Action action, TaskPriority priority)
    {
      if (CheckAccess())
      {
        action();
        return;
      }
      Exception error = null;
      using (var done = new ManualResetEvent(false))
      {
        BeginInvoke(name, () =>
        {
          try
          {
            action();
          }
          catch (Exception exception)
          {
            error = exception;
          }
          finally
          {
            done.Set();
          }
        });
        done.WaitOne();
      }
      if (error != null)
        throw new InvalidOperationException($"{name} failed: {error.Message}", error);
    }

    /// <summary>Runs the queued actions on this thread until the handle is set; what an action throws is logged.</summary>
    public void RunUntil(WaitHandle stop)
    {
      AssertAccess();
      while (!stop.WaitOne(0))
      {
        Action next = null;
        lock (myQueue)
          if (myQueue.Count > 0)
            next = myQueue.Dequeue();
        if (next == null)
        {
          WaitHandle.WaitAny(new[] {stop, myQueued});
          continue;
        }
        try
        {
          next();
        }
        catch (Exception exception)
        {
          Logger.LogExceptionSilently(exception);
        }
      }
    }
  
    /// <summary>How long, in milliseconds, a run waits for an action to be queued before it looks at its condition again.</summary>
    private static uint RunThreadWaitTimeout = 100;

    /// <summary>Runs the queued actions of the calling thread's dispatcher for the time.</summary>
    public static void Run(TimeSpan time) => Run(() => true, time);

    /// <summary>As below; the stand-in's dispatcher has no Windows messages of its own to pump.</summary>
    public static void Run(Func<bool> condition, TimeSpan timeout, bool pumpWindowsMessages) => Run(condition, timeout);

    /// <summary>Runs the queued actions of the calling thread's dispatcher while the condition holds, at most for the
    /// time; the condition is checked after each action.</summary>
    public static void Run(Func<bool> condition, TimeSpan timeout)
    {
      var dispatcher = ourCurrent ?? new JetDispatcher();
      var end = timeout == TimeSpan.MaxValue ? DateTime.MaxValue : DateTime.UtcNow + timeout;
      while (condition() && DateTime.UtcNow < end)
      {
        Action next = null;
        lock (dispatcher.myQueue)
          if (dispatcher.myQueue.Count > 0)
            next = dispatcher.myQueue.Dequeue();
        if (next == null)
        {
          dispatcher.myQueued.WaitOne(TimeSpan.FromMilliseconds(RunThreadWaitTimeout));
          continue;
        }
        try
        {
          next();
        }
        catch (Exception exception)
        {
          Logger.LogExceptionSilently(exception);
        }
      }
    }
      /// <summary>Whether code may wait for the dispatcher asynchronously (tests turn it off).</summary>
    public JetBrains.DataFlow.IProperty<bool> AsyncBehaviorAllowed { get; } = new JetBrains.DataFlow.Property<bool>("JetDispatcher.AsyncBehaviorAllowed", true);
}

}
