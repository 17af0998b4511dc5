// Stand-in for the coverage tool's tracker of the tests whose coverage the solution's coverage lacks or holds outdated.
using JetBrains.DataFlow;
using JetBrains.MelbeTra.UnitTestFramework;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage
{
  public interface ISolutionCoverageMissingCoverageInfoTracker
  {
    /// <summary>True when the solution's coverage holds any data.</summary>
    IProperty<bool> CoverageInfoExists { get; }

    /// <summary>The sessions that hold tests whose coverage is missing or outdated.</summary>
    ICollectionEvents<IUnitTestSession> SessionsWithMissingCoverageInfo { get; }

    /// <summary>True when the solution's coverage lacks the test's coverage in the session, or holds it outdated.</summary>
    bool TestCoverageInfoIsMissing(IUnitTestSession session, IUnitTestElement test);

    /// <summary>Fires when the coverage of any test is gathered or goes out of date.</summary>
    ISimpleSignal CoverageInfoChanged { get; }
  }
}
