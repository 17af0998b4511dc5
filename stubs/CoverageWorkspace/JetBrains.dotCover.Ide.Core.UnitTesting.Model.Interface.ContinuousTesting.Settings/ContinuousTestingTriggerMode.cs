// Stand-in for the coverage tool's choice of what starts continuous testing.
namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting.Settings
{
  public enum ContinuousTestingTriggerMode
  {
    SaveDocument
  }
}
