// Stand-in for the predictive debugger's value that decorates another.
namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation
{
  public interface IPredictiveEvaluationDecorator : IPredictiveEvaluation
  {
    IPredictiveEvaluation Implementation { get; }
  }
}
