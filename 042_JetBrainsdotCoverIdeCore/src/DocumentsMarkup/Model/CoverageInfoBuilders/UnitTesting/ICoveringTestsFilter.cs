/*
 * Decides whether a unit test counts as matching, and raises signals carrying batches of tests
 * that join or leave the matching set.
 */
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.UnitTestFramework;

namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.CoverageInfoBuilders.UnitTesting
{
  internal interface ICoveringTestsFilter
  {
    bool TestMatches(IUnitTestElement test);
    ISignal<IEnumerable<IUnitTestElement>> MatchingTestsAdded { get; }
    ISignal<IEnumerable<IUnitTestElement>> MatchingTestsRemoved { get; }
  }
}
