// Stand-in for the unit test framework's result of a test in a session: its state and whether it is outdated.
namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public sealed class UnitTestResult
  {
    public UnitTestResult(UnitTestStatus status, bool outdated = false)
    {
      Status = status;
      Outdated = outdated;
    }

    /// <summary>A result with the first line of its message.</summary>
    public UnitTestResult(UnitTestStatus status, bool outdated, string shortMessage) : this(status, outdated)
    {
      ShortMessage = shortMessage;
    }

    public UnitTestStatus Status { get; }

    public string ShortMessage { get; }

    /// <summary>True when the test or its code changed since it ran.</summary>
    public bool Outdated { get; }
  }
}
