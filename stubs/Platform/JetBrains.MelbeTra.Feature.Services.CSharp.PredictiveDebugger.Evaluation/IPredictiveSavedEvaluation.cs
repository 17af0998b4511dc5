// Stand-in for the predictive debugger's value kept in the debuggee under an expression that reads it again.
using System.Threading.Tasks;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation
{
  public interface IPredictiveSavedEvaluation : IPredictiveEvaluation
  {
    bool IsTrueSaved { get; }

    /// <summary>The expression that reads the value again; null once it no longer can.</summary>
    ITreeNode Expression { get; }

    Task<IPredictiveSavedEvaluation> EvaluateChild(DeclaredElementInstance<IClrDeclaredElement> element, DebuggerState2 state);
    Task<IPredictiveEvaluation> Reevaluate();
  }
}
