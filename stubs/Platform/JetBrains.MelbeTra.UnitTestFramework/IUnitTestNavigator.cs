// Stand-in for the unit test framework's navigation to the code of a test.
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IUnitTestNavigator
  {
    /// <summary>False when the test's code can't be found.</summary>
    bool TryNavigateTo(IUnitTestElement element);
  }
}
