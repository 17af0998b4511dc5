// Stand-in for the coverage tool's firing of a continuous testing trigger.
namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting
{
  public sealed class ContinuousTestingTriggerEventArgs
  {
    /// <summary>The flag is carried only.</summary>
    public ContinuousTestingTriggerEventArgs(bool flag)
    {
    }
  }
}
