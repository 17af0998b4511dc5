// Stand-in for the platform's unit test element; the parts only name the type.
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IUnitTestElement
  {
  }
}
