// Stand-in for the unit test framework's output of a launch, as the session's window shows it.
namespace JetBrains.MelbeTra.UnitTestFramework.Launch
{
  public interface IUnitTestLaunchOutput
  {
    void Trace(string message);

    void Info(string message);

    void Warn(string message);

    void Error(string message);
  }
}
