// Stand-in for the unit test framework's helper of a test's result: whether the test is new (never ran to a result) or
// outdated.
namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public static class UnitTestResultDirtyEx
  {
    public static bool IsDirtyTest(this UnitTestResult result) =>
      result.Outdated || result.Status.GetResultStatus() == UnitTestStatus.Unknown;
  }
}
