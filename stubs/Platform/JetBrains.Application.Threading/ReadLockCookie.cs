// Stand-in for the platform's cookie of the shell's read lock: the lock is held until the cookie is disposed.
using System;

namespace JetBrains.Application.Threading
{
  public static class ReadLockCookie
  {
    /// <summary>Takes the read lock of the shell's locks; throws when no shell has made its locks.</summary>
    public static IDisposable Create() =>
      (ShellLocks.Shell ?? throw new InvalidOperationException("The shell has no locks.")).UsingReadLock();

    /// <summary>Runs the action under the shell's read lock.</summary>
    public static void Execute(Action action)
    {
      using (Create())
        action();
    }

    /// <summary>Runs the action under the shell's read lock; what it throws is logged, not thrown on.</summary>
    public static void GuardedExecute(Action action)
    {
      try
      {
        Execute(action);
      }
      catch (Exception exception)
      {
        JetBrains.Util.Logging.Logger.LogException(exception);
      }
    }

    /// <summary>The function's result, made under the shell's read lock.</summary>
    public static T Execute<T>(Func<T> function)
    {
      using (Create())
        return function();
    }
  }
}
