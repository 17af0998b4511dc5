// Stand-in for the unit test framework's handler of a line that a prepared process writes.
namespace JetBrains.MelbeTra.UnitTestFramework.Launch
{
  public delegate void LineReadedHandler(string line);
}
