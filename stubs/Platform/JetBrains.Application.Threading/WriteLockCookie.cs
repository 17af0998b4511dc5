// Stand-in for the platform's cookie of the shell's write lock: the lock is held until the cookie is disposed.
using System;

namespace JetBrains.Application.Threading
{
  public static class WriteLockCookie
  {
    /// <summary>Takes the write lock of the shell's locks; throws when no shell has made its locks.</summary>
    public static IDisposable Create() =>
      (ShellLocks.Shell ?? throw new InvalidOperationException("The shell has no locks.")).UsingWriteLock();
  }
}
