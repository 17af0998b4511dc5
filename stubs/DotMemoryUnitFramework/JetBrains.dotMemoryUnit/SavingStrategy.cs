// Stand-in for the memory unit-testing framework's choice of when a test's workspace is saved. A memory assertion's
// failure is the check failure that OnCheckFail saves on, so the two names share a value.
namespace JetBrains.dotMemoryUnit
{
  public enum SavingStrategy
  {
    /// <summary>Not set here: the setting of the enclosing scope holds.</summary>
    Default = 0,
    OnCheckFail = 1,
    IfMemoryAssertFailed = OnCheckFail,
    IfTestFailed = 2,
    Never = 3
  }
}
