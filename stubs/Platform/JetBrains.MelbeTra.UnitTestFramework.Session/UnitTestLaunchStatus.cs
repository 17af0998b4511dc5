// Stand-in for the unit test framework's states of a launch of tests.
namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public enum UnitTestLaunchStatus
  {
    Running,
    Aborting,
    Aborted,
    Cancelling,
    Cancelled,
    Finished
  }
}
