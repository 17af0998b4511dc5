// Stand-in for the unit test framework's states of a test's result, as flags.
namespace JetBrains.MelbeTra.UnitTestFramework
{
  [System.Flags]
  public enum UnitTestStatus
  {
    Unknown = 0,
    Pending = 1,
    Running = 2,
    Success = 4,
    Ignored = 8,
    Inconclusive = 16,
    Failed = 32,
    Aborted = 64
  }
}
