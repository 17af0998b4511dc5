// Stand-in for the coverage tool's facade of the evaluation tracker in a host without licensing: a use is told to no one.
using JetBrains.Application;

namespace JetBrains.dotCover.Ide.Core.EvaluationTracker.Model.Interface
{
  [ShellComponent]
  public class FakeEvaluationTrackerFacade : IEvaluationTrackerFacade
  {
    public void FireEntityUsedSignal()
    {
    }
  }
}
