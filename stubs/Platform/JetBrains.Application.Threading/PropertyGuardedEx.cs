// Stand-in for the platform's helpers of properties whose handlers run under the shell's reentrancy guard.
using System;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public static class PropertyGuardedEx
  {
    /// <summary>As WhenTrue, with the handler run under the shell's reentrancy guard (now, or after the guarded action
    /// that runs), while the value is still true.</summary>
    public static void WhenTrueGuarded(this IProperty<bool> property, Lifetime lifetime, IShellLocks locks, Action<Lifetime> handler) =>
      property.WhenTrue(lifetime, trueLifetime =>
        locks.ExecuteOrQueueWhenNotGuarded(trueLifetime, "WhenTrueGuarded", () => handler(trueLifetime)));
  }
}
