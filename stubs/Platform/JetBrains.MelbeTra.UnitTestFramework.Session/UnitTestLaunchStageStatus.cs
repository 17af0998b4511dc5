// Stand-in for the unit test framework's stages of a launch of tests.
namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public enum UnitTestLaunchStageStatus
  {
    WaitingForBuildResults,
    Running
  }
}
