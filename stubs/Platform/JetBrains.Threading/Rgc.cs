// Stand-in for the platform's reentrancy guard contracts: how a method may be called with respect to the guard.
namespace JetBrains.Threading
{
  public enum Rgc
  {
    Guarded,
    Unguarded,
    Invariant,

    /// <summary>Called under the read lock.</summary>
    NeedsRead,

    /// <summary>Called in any state of the guard.</summary>
    Any,

    ForGuardedCommands
  }
}
