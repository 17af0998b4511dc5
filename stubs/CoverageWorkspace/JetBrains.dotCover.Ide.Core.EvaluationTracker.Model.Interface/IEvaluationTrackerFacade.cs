// Stand-in for the coverage tool's facade of the evaluation tracker: told each time the product is used.
namespace JetBrains.dotCover.Ide.Core.EvaluationTracker.Model.Interface
{
  public interface IEvaluationTrackerFacade
  {
    void FireEntityUsedSignal();
  }
}
