// Stand-in for the platform's eternal lifetime: the lifetime that never ends.
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class EternalLifetime
  {
    public static Lifetime Instance => Lifetime.Eternal;

    /// <summary>The eternal lifetime, as the one that nested lifetimes are defined in.</summary>
    public static Lifetime Definition => Lifetime.Eternal;
  }
}
