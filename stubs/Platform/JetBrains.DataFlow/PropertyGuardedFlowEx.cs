// Stand-in for the platform's flow of a property into another under the reentrancy guard.
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.DataFlow
{
  public static class PropertyGuardedFlowEx
  {
    /// <summary>Each later value of the source is set to the target under the guard (after the guarded action that runs,
    /// if one does), while the lifetime lives; the value the source holds now is not.</summary>
    public static void FlowIntoGuarded_NoReplay<T>(this IProperty<T> source, Lifetime lifetime, IProperty<T> target, ReentrancyGuard guard) =>
      source.Change.Advise(lifetime, (T value) => guard.ExecuteOrQueue("FlowIntoGuarded", () =>
      {
        if (lifetime.IsAlive)
          target.Value = value;
      }));
  }
}
