// Stand-in for the platform's unit test element: a test, known by its id.
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IUnitTestElement
  {
    UnitTestElementId Id { get; }
  }
}
