// Stand-in for the platform's read and write locks of the shell as its users check and hide them: those of the
// stand-ins' shell locks; other locks hold none.
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public static class ShellLocksReadLocksEx
  {
    public static bool IsWriteLockHeld(this IShellLocks locks) => (locks as ShellLocks)?.IsWriteLockHeld() ?? false;

    public static void HideReadLocks(this IShellLocks locks, Lifetime lifetime) => (locks as ShellLocks)?.HideReadLocks(lifetime);
  }
}
