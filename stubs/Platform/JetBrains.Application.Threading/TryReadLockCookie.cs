// Stand-in for the platform's cookie that takes the shell's read lock, if it can be had, until it is disposed.
using System;
using JetBrains.Application.Progress;

namespace JetBrains.Application.Threading
{
  public static class TryReadLockCookie
  {
    /// <summary>Takes the read lock of the locks and gives it back when the cookie is disposed.</summary>
    public static IDisposable Create(IProgressIndicator progress, IShellLocks locks, Func<bool> interrupted, bool throwOnFailure) =>
      locks.UsingReadLock();
  }
}
