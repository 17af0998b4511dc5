// Stand-in for the platform's older lifetime helpers: the check that a definition is terminated in the end hands it on
// (the stand-ins don't track definitions left alive).
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class LifetimeEx
  {
    public static LifetimeDefinition EnsureEverTerminated_FreeThreaded(LifetimeDefinition definition, string comment, bool logStackTrace) => definition;
  }
}
