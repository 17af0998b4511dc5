// Stand-in for the unit test framework's handler of a prepared process's end, with its exit code.
namespace JetBrains.MelbeTra.UnitTestFramework.Launch
{
  public delegate void ExitProcessHandler(IPreparedProcess process, int exitCode);
}
