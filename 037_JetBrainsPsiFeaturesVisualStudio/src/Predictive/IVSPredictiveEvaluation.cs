/*
 * Pairs a debug property with an expression evaluator, flags shortened enumerables, and yields its
 * result view as a predictive evaluation.
 */
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;

#pragma warning disable 618

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  public interface IVSPredictiveEvaluation
  {
    DebugProperty2 Property { get; }
    bool IsShortenEnumerable { get; }
    IExpressionEvaluator Evaluator { get; }

    IPredictiveEvaluation GetResultView();
  }
}

#pragma warning restore 618
