// Stand-in for the platform's shell locks: reading is allowed on the main thread, the one that created the locks; the
// model's read lock is a reader-writer lock that a thread may take again while it holds it. They are the shell's threading
// too: actions run or queued on their main thread, while their lifetimes last.
using System;
using System.Threading;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Threading
{
  public class ShellLocks : IShellLocks
  {
    private readonly Thread myMainThread = Thread.CurrentThread;
    private readonly ReaderWriterLockSlim myLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

    public ShellLocks()
    {
      Shell = this;
    }

    /// <summary>The shell's locks: the process has one shell, whose locks are those made last.</summary>
    internal static ShellLocks Shell { get; private set; }

    public ReentrancyGuard ReentrancyGuard { get; } = new ReentrancyGuard();

    /// <summary>The dispatcher of the thread that created the locks.</summary>
    public JetDispatcher Dispatcher { get; } = JetDispatcher.Current ?? new JetDispatcher();

    public IDisposable UsingReadLock()
    {
      myLock.EnterReadLock();
      return new Cookie(myLock.ExitReadLock);
    }

    /// <summary>Whether a thread waits to take the write lock.</summary>
    public bool IsWriteLockRequested => myLock.WaitingWriteCount > 0;

    /// <summary>Whether the calling thread holds the write lock.</summary>
    public bool IsWriteLockHeld() => myLock.IsWriteLockHeld;

    /// <summary>Lets go of the read locks that the calling thread holds, and takes them again when the lifetime ends, so
    /// that writers may work meanwhile (e.g. while the thread waits in a nested message loop).</summary>
    public void HideReadLocks(JetBrains.Lifetimes.Lifetime lifetime)
    {
      var count = myLock.RecursiveReadCount;
      for (var i = 0; i < count; i++)
        myLock.ExitReadLock();
      lifetime.OnTermination(() =>
      {
        for (var i = 0; i < count; i++)
          myLock.EnterReadLock();
      });
    }

    private sealed class Cookie : IDisposable
    {
      private Action myRelease;

      public Cookie(Action release)
      {
        myRelease = release;
      }

      public void Dispose()
      {
        myRelease?.Invoke();
        myRelease = null;
      }
    }

    public void AssertMainThread() => Dispatcher.AssertAccess();

    /// <summary>Runs the action on the main thread the delay after now, while the lifetime lasts.</summary>
    public void QueueAt(Lifetime lifetime, string name, TimeSpan delay, Action action) =>
      System.Threading.Tasks.Task.Delay(delay).ContinueWith(_ => Queue(lifetime, name, action));

    /// <summary>Queues the action on the main thread, to run later while the lifetime lasts.</summary>
    public void Queue(Lifetime lifetime, string name, Action action) => Dispatcher.BeginInvoke(name, () =>
    {
      if (lifetime.IsAlive)
        action();
    });

    /// <summary>Runs the action now on the main thread, else queues it there.</summary>
    public void ExecuteOrQueue(string name, Action action) => ExecuteOrQueue(Lifetime.Eternal, name, action);

    /// <summary>Runs the action now on the main thread, else queues it there, while the lifetime lasts.</summary>
    public void ExecuteOrQueue(Lifetime lifetime, string name, Action action)
    {
      if (Dispatcher.CheckAccess())
      {
        if (lifetime.IsAlive)
          action();
      }
      else
        Queue(lifetime, name, action);
    }

    public ThreadManager ThreadManager { get; } = new ThreadManager();

    /// <summary>Takes the write lock until the cookie is disposed; a thread that holds the read lock keeps it instead (the
    /// lock is not upgraded), which keeps the other threads' writers out.</summary>
    public IDisposable UsingWriteLock()
    {
      if (myLock.IsReadLockHeld)
        return new Cookie(null);
      myLock.EnterWriteLock();
      return new Cookie(myLock.ExitWriteLock);
    }

    /// <summary>The host of tasks whose main thread is the locks' one.</summary>
    public ITaskHost Tasks => myTasks ?? (myTasks = new MainThreadTasks(Dispatcher));

    private ITaskHost myTasks;

    /// <summary>Tasks queued on the main thread's dispatcher, each run unless its lifetime has ended by then.</summary>
    internal sealed class MainThreadTasks : ITaskHost
    {
      public MainThreadTasks(JetDispatcher dispatcher) => Dispatcher = dispatcher;

      public JetDispatcher Dispatcher { get; }

      public void Queue(Lifetime lifetime, Action action, TaskPriority priority) => Dispatcher.BeginInvoke(lifetime, "Task", action);
    }

    public void AssertReadAccessAllowed()
    {
      if (Thread.CurrentThread != myMainThread)
        throw new InvalidOperationException("Read access is allowed only on the main thread.");
    }
  }
}
