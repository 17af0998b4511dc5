// Stand-in for the coverage tool's ways continuous testing runs a session's tests: all, the new and outdated, or these
// with coverage.
using JetBrains.MelbeTra.UnitTestFramework.ContinuousTesting;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting
{
  public static class DotCoverContinuousTestingModes
  {
    public static readonly ContinuousTestingMode RunAll = new ContinuousTestingMode("RunAll", "Run All Tests");

    public static readonly ContinuousTestingMode RunNewAndOutdated =
      new ContinuousTestingMode("RunNewAndOutdated", "Run New and Outdated Tests");

    public static readonly ContinuousTestingMode CoverNewAndOutdated =
      new ContinuousTestingMode("CoverNewAndOutdated", "Cover New and Outdated Tests");
  }
}
