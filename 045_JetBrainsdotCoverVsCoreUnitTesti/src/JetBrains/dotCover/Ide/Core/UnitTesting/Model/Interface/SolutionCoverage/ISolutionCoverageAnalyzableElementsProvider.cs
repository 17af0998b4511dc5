using System.Collections.Generic;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage
{
  /// <summary>
  /// Picks, from a session's tests, those whose coverage the solution's coverage takes in.
  /// </summary>
  public interface ISolutionCoverageAnalyzableElementsProvider
  {
    IReadOnlyCollection<UnitTestPersistentElementId> GetAnalyzableElementIds(IEnumerable<IUnitTestElement> elements);
  }
}
