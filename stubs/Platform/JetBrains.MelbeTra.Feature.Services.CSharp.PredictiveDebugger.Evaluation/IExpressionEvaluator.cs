// Stand-in for the predictive debugger's evaluator of expressions in the current frame.
using System.Threading.Tasks;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation
{
  public interface IExpressionEvaluator
  {
    Task<IPredictiveEvaluation> EvaluateAsync(ITreeNode expression);
    Task<IPredictiveEvaluation> EvaluateAsync(ITreeNode node, bool pure);
  }
}
