// Stand-in for the platform's merger of the callbacks that run outside the reentrancy guard, for the guard given.
using System;
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.Application.Threading
{
  public sealed class UnguardedCallbackMerger
  {
    public UnguardedCallbackMerger(Lifetime lifetime, ReentrancyGuard guard, BehaviorFlags flags)
    {
      Guard = guard;
      Flags = flags;
    }

    public ReentrancyGuard Guard { get; }

    /// <summary>Runs the action in the host's unguarded callback that is expected; the host's callbacks are not
    /// rebuilt, so it runs now.</summary>
    public void ExpectUnguardedCallback(System.Action action) => action();

    public BehaviorFlags Flags { get; }

    [Flags]
    public enum BehaviorFlags
    {
      RecordInterfaceInvocationTrace = 1
    }
  }
}
