// Stand-in for the unit test framework's launch: one start of the tests of a session, with the output it writes.
namespace JetBrains.MelbeTra.UnitTestFramework.Launch
{
  public interface IUnitTestLaunch
  {
    IUnitTestSession Session { get; }

    IUnitTestLaunchOutput Output { get; }
  }
}
