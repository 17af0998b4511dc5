// Stand-in for the unit test framework's solution component that knows the launches and runs going on, by their ids.
namespace JetBrains.MelbeTra.UnitTestFramework.Launch
{
  public interface IUnitTestLaunchManager
  {
    /// <summary>Null when no launch has the id.</summary>
    IUnitTestLaunch GetLaunch(string launchId);

    /// <summary>Null when no run has the id.</summary>
    IUnitTestRun GetRun(string runId);
  }
}
