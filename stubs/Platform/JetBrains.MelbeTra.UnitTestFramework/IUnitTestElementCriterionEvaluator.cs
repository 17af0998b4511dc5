// Stand-in for the unit test framework's evaluator of criteria over the tests (a component).
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IUnitTestElementCriterionEvaluator
  {
  }
}
