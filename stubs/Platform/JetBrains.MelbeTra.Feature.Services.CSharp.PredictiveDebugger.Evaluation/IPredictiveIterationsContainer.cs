// Stand-in for the predictive debugger's container of the predictions of a loop, one container an iteration.
namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation
{
  public interface IPredictiveIterationsContainer
  {
    int Count { get; }
    IPredictiveEvaluationContainer AddIteration();
    IPredictiveEvaluationContainer Last();
  }
}
