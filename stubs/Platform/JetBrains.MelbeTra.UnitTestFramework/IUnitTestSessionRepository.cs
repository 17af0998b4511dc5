// Stand-in for the unit test framework's solution component that holds the unit test sessions.
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IUnitTestSessionRepository
  {
  }
}
