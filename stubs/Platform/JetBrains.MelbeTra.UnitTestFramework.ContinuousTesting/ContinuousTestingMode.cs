// Stand-in for the unit test framework's way continuous testing runs the tests of a session (all, the new and outdated, with coverage, ...).
namespace JetBrains.MelbeTra.UnitTestFramework.ContinuousTesting
{
  public sealed class ContinuousTestingMode
  {
    public ContinuousTestingMode(string id, string presentableName)
    {
      Id = id;
      PresentableName = presentableName;
    }

    /// <summary>Continuous testing runs nothing.</summary>
    public static readonly ContinuousTestingMode Off = new ContinuousTestingMode("Off", "Off");

    public string Id { get; }

    public string PresentableName { get; }

    public override string ToString() => PresentableName;
  }
}
