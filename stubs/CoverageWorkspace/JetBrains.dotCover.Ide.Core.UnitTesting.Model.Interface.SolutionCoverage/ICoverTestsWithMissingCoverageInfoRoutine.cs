// Stand-in for the coverage tool's run that covers the tests of a session whose coverage is missing or outdated.
using JetBrains.MelbeTra.UnitTestFramework;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage
{
  public interface ICoverTestsWithMissingCoverageInfoRoutine
  {
    void Execute(IUnitTestSession session);
  }
}
