// Stand-in for the unit test framework's helpers of a test's states: the state its result shows, without those of a
// run in progress.
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public static class UnitTestStatusEx
  {
    public static UnitTestStatus GetResultStatus(this UnitTestStatus status) => status & ~(UnitTestStatus.Pending | UnitTestStatus.Running);
  }
}
