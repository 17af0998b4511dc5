// Stand-in for the platform's action at a lifetime's end, if it has not ended yet.
using System;

namespace JetBrains.Lifetimes
{
  public static class LifetimeTryOnTerminationEx
  {
    /// <summary>False, and no action, when the lifetime has ended already.</summary>
    public static bool TryOnTermination(this Lifetime lifetime, Action action)
    {
      if (!lifetime.IsAlive)
        return false;
      lifetime.OnTermination(action);
      return true;
    }
  }
}
