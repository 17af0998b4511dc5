// Stand-in for the MSTest provider's way of running the tests of a Windows Store app.
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IMsTestMetroStrategy
  {
  }
}
