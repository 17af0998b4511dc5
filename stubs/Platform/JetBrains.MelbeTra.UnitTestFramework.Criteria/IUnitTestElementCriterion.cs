// Stand-in for the unit test framework's test of whether a unit test element is picked.
namespace JetBrains.MelbeTra.UnitTestFramework.Criteria
{
  public interface IUnitTestElementCriterion
  {
    bool Matches(IUnitTestElement element);
  }
}
