// Stand-in for the coverage tool's trigger of continuous testing: it fires when the tests should run (after a save, a
// build, ...).
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting
{
  public interface IContinuousTestingTrigger
  {
    ISignal<ContinuousTestingTriggerEventArgs> Fired { get; }
  }
}
