using System.Threading.Tasks;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  /// <summary>
  /// The result of an evaluation that the debugger gave up on (it ran past its time): an error with
  /// no value, no type and no children, that cannot be read again.
  /// </summary>
  internal class TimeOutSavedEvaluation : IPredictiveSavedEvaluation
  {
    private const string TimedOut = "The evaluation timed out.";

    public TimeOutSavedEvaluation(IProject project, IPsiModule psiModule)
    {
      Project = project;
      PsiModule = psiModule;
    }

    public bool IsTrueSaved => false;
    public ITreeNode Expression => null;

    public Task<IPredictiveSavedEvaluation> EvaluateChild(DeclaredElementInstance<IClrDeclaredElement> element, DebuggerState2 state) =>
      Task.FromResult<IPredictiveSavedEvaluation>(this);

    public Task<IPredictiveEvaluation> Reevaluate() => Task.FromResult<IPredictiveEvaluation>(this);

    public string Value => TimedOut;
    public IType Type => null;
    public IProject Project { get; }
    public IPsiModule PsiModule { get; }
    public bool HasChildren => false;
    public string Error => TimedOut;
    public bool IsException => false;
    public long GetPointer() => 0;
    public IPredictiveEvaluation GetChild(string name, string containingType = null) => null;
    public IPredictiveEvaluation GetIndexChild(string[] index) => null;
  }
}
