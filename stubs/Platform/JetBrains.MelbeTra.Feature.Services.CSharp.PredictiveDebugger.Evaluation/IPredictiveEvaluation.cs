// Stand-in for the predictive debugger's (an engine, not rebuilt) value of an expression that the debugger evaluated:
// its text, type, error, children.
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation
{
  public interface IPredictiveEvaluation
  {
    string Value { get; }
    IType Type { get; }
    IProject Project { get; }
    IPsiModule PsiModule { get; }
    bool HasChildren { get; }

    /// <summary>The error text when the evaluation failed; else null.</summary>
    string Error { get; }

    bool IsException { get; }
    long GetPointer();
    IPredictiveEvaluation GetChild(string name, string containingType = null);
    IPredictiveEvaluation GetIndexChild(string[] index);
  }
}
