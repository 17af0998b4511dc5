// Stand-in for the coverage tool's suspension of continuous testing's triggers (while tests run, for instance).
namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting
{
  public interface IContinuousTestingTriggerSuspender
  {
    bool IsSuspended();
  }
}
