// Stand-in for the unit test framework's tests of a run: those that a criterion picks, and those named explicitly.
using System.Collections.Generic;
using JetBrains.MelbeTra.UnitTestFramework.Criteria;
namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public sealed class UnitTestElements
  {
    public UnitTestElements(IUnitTestElementCriterion criterion, IEnumerable<IUnitTestElement> explicitElements = null)
    {
      Criterion = criterion;
      ExplicitElements = new List<IUnitTestElement>(explicitElements ?? new IUnitTestElement[0]);
    }

    public IUnitTestElementCriterion Criterion { get; }

    public IReadOnlyList<IUnitTestElement> ExplicitElements { get; }
  }
}
