// Stand-in for the platform's locks of the model as its writers and readers take them: the write lock (on the main
// thread, where reading is always allowed, the read lock held there already excludes the writers of other threads),
// reading and writing around a function, and the guard of the main thread.
using System;
using JetBrains.Util.Logging;

namespace JetBrains.Application.Threading
{
  public static class ShellLocksWriteEx
  {
    extension(IShellLocks locks)
    {
      /// <summary>The locks of the content model: the model's locks themselves.</summary>
      public IShellLocks ContentModelLocks => locks;

      /// <summary>Whether a writer waits for the model's lock.</summary>
      public bool IsWriteLockRequested => (locks as ShellLocks)?.IsWriteLockRequested ?? false;
    }

    public static IDisposable UsingWriteLock(this IShellLocks locks) =>
      (locks as ShellLocks)?.UsingWriteLock() ?? locks.UsingReadLock();

    /// <summary>The read lock of the locks given (those of the content model).</summary>
    public static IDisposable UsingReadLock(this IShellLocks locks, IShellLocks contentModelLocks) => contentModelLocks.UsingReadLock();

    public static void UsingReadLock(this IShellLocks locks, Action action)
    {
      using (locks.UsingReadLock())
        action();
    }

    public static T UsingReadLock<T>(this IShellLocks locks, Func<T> function)
    {
      using (locks.UsingReadLock())
        return function();
    }

    public static T ExecuteWithReadLock<T>(this IShellLocks locks, Func<T> function) => locks.UsingReadLock(function);

    public static void ExecuteWithWriteLock(this IShellLocks locks, Action action)
    {
      using (locks.UsingWriteLock())
        action();
    }

    public static T ExecuteWithWriteLock<T>(this IShellLocks locks, Func<T> function)
    {
      using (locks.UsingWriteLock())
        return function();
    }

    /// <summary>Runs the function under the read lock; the name is for reading only (a transaction is never broken).</summary>
    public static T ExecuteReadLockMaybeBreakingTransactionIfUnlucky<T>(this IShellLocks locks, string name, Func<T> function) => locks.UsingReadLock(function);

    public static void ExecuteReadLockMaybeBreakingTransactionIfUnlucky(this IShellLocks locks, string name, Action action)
    {
      using (locks.UsingReadLock())
        action();
    }

    /// <summary>Whether the caller runs on the main thread, where the stand-ins run the guarded work.</summary>
    public static bool IsOnMainThreadGuarded(this IShellLocks locks) => locks.Dispatcher.CheckAccess();

    /// <summary>Logs an error when the caller is not on the main thread.</summary>
    public static void LogAssertGuarded(this IShellLocks locks)
    {
      if (!locks.Dispatcher.CheckAccess())
        Logger.LogError("Must run on the main thread, under its guard.");
    }
  }
}
