// Stand-in for the unit test framework's criterion that picks the tests given and those under them.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.UnitTestFramework.Criteria
{
  public sealed class TestAncestorCriterion : IUnitTestElementCriterion
  {
    private readonly HashSet<IUnitTestElement> myAncestors;

    public TestAncestorCriterion(IEnumerable<IUnitTestElement> ancestors)
    {
      myAncestors = new HashSet<IUnitTestElement>(ancestors);
    }

    public bool Matches(IUnitTestElement element) => myAncestors.Contains(element);
  }
}
