// Stand-in for the platform's flow of a signal into another under the reentrancy guard.
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.DataFlow
{
  public static class SignalGuardedEx
  {
    /// <summary>Each later firing of the source fires the target under the guard (after the guarded action that runs,
    /// if one does), while the lifetime lives; nothing is fired for what the source fired before.</summary>
    public static void FlowIntoGuarded_NoReplay(this ISimpleSignal source, Lifetime lifetime, ISimpleSignal target, ReentrancyGuard guard) =>
      source.Advise(lifetime, () => guard.ExecuteOrQueue("FlowIntoGuarded", () =>
      {
        if (lifetime.IsAlive)
          target.Fire();
      }));
  }
}
