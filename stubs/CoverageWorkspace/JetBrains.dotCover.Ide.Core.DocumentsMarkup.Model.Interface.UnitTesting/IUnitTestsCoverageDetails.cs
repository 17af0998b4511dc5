// Stand-in for the coverage tool's coverage of a statement by unit tests: how many tests cover it, how many of them
// failed or are outdated, whether the statement's code changed since, and the tests themselves with their sessions.
using System.Collections.Generic;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.Util;

namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface.UnitTesting
{
  public interface IUnitTestsCoverageDetails : IStatementCoverageDetails
  {
    int TotalTestsCount { get; }

    int FailedTestsCount { get; }

    int OutdatedTestsCount { get; }

    /// <summary>True when the statement's code changed since the tests covered it.</summary>
    bool Outdated { get; }

    /// <summary>The tests that cover the statement, each with the session it ran in.</summary>
    IEnumerable<Pair<IUnitTestElement, IUnitTestSession>> GetCoveringTests();
  }
}
