// Stand-in for the platform's check that a lifetime definition is terminated in the end: it is handed on, to be
// terminated by the caller (the stand-ins don't track definitions left alive).
namespace JetBrains.Lifetimes
{
  public static class LifetimeDefinitionEnsureEx
  {
    public static LifetimeDefinition EnsureEverTerminated_FreeThreaded(this LifetimeDefinition definition, string comment, bool logStackTrace) => definition;

    public static LifetimeDefinition EnsureEverTerminated_FreeThreaded(this LifetimeDefinition definition, string comment) => definition;
  }
}
