// Stand-in for the predictive debugger's helpers of its values: the context their types resolve in.
using JetBrains.Metadata.Reader.API;
using JetBrains.MelbeTra.Psi.Modules;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation
{
  public static class EvaluationEx
  {
    public static IModuleReferenceResolveContext GetResolveContext(this IPredictiveEvaluation evaluation) =>
      evaluation.PsiModule.GetResolveContextEx(evaluation.Project);
  }
}
