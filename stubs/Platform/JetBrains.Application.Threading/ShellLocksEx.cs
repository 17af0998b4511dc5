// Stand-in for the platform's helpers of the shell locks.
using System;

namespace JetBrains.Application.Threading
{
  public static class ShellLocksEx
  {
    /// <summary>Runs the action under the read lock.</summary>
    public static void ExecuteWithReadLock(this IShellLocks locks, Action action)
    {
      using (locks.UsingReadLock())
        action();
    }
  }
}
