// Stand-in for the platform's context of an interaction with the file system: whose paths they are.
namespace JetBrains.Util
{
  public enum InteractionContext
  {
    Local,
    SolutionContext
  }
}
