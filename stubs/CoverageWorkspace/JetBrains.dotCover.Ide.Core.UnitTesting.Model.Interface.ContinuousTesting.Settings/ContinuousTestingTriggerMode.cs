// Stand-in for the coverage tool's choice of what starts continuous testing.
namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting.Settings
{
  public enum ContinuousTestingTriggerMode
  {
    SaveDocument,
    /// <summary>A build of the solution starts the tests.</summary>
    Build,
    /// <summary>The name that the options page and the session's action give to SaveDocument.</summary>
    Save = SaveDocument,
    /// <summary>The name that the session's action gives to Build.</summary>
    OnBuild = Build
  }
}
