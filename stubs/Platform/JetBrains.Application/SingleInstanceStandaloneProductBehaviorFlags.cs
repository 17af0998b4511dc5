// Stand-in for the platform's choices of what starting a standalone application again does.
namespace JetBrains.Application
{
  public enum SingleInstanceStandaloneProductBehaviorFlags
  {
    None,
    BringOwnerWindowToFrontIfStarted
  }
}
