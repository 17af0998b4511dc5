// Stand-in for the platform's older lifetime helpers: the check that a definition is terminated in the end hands it on
// (the stand-ins don't track definitions left alive); the intersection of two lifetimes.
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class LifetimeEx
  {
    public static LifetimeDefinition EnsureEverTerminated_FreeThreaded(LifetimeDefinition definition, string comment, bool logStackTrace) => definition;

    /// <summary>A lifetime that ends when either of the two ends.</summary>
    public static LifetimeDefinition Intersect(this Lifetime lifetime, Lifetime other) => Lifetimes.CreateIntersection2(lifetime, other);
  }
}
