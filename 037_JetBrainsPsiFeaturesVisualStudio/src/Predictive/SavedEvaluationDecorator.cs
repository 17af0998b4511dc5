using System.Threading.Tasks;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  /// <summary>
  /// The value of a reference expression (a local, a field), which the expression itself reads
  /// again: it is kept under the expression rather than in the debuggee's list of saved values, so it
  /// is not truly saved (a later read may give what was assigned since).
  /// </summary>
  internal class SavedEvaluationDecorator : IPredictiveSavedEvaluation, IPredictiveEvaluationDecorator, IVSPredictiveEvaluation
  {
    private readonly VSPredictiveSavedEvaluation mySaved;

    public SavedEvaluationDecorator(VSPredictiveEvaluation evaluation, IReferenceExpression expression, VSExpressionEvaluator evaluator)
    {
      Implementation = evaluation;
      mySaved = new VSPredictiveSavedEvaluation(evaluation, expression, evaluator);
    }

    public IPredictiveEvaluation Implementation { get; }

    public bool IsTrueSaved => false;
    public ITreeNode Expression => mySaved.Expression;

    public Task<IPredictiveSavedEvaluation> EvaluateChild(DeclaredElementInstance<IClrDeclaredElement> element, DebuggerState2 state) =>
      mySaved.EvaluateChild(element, state);

    public Task<IPredictiveEvaluation> Reevaluate() => mySaved.Reevaluate();

    public string Value => mySaved.Value;
    public IType Type => mySaved.Type;
    public IProject Project => mySaved.Project;
    public IPsiModule PsiModule => mySaved.PsiModule;
    public bool HasChildren => mySaved.HasChildren;
    public string Error => mySaved.Error;
    public bool IsException => mySaved.IsException;
    public long GetPointer() => mySaved.GetPointer();
    public IPredictiveEvaluation GetChild(string name, string containingType = null) => mySaved.GetChild(name, containingType);
    public IPredictiveEvaluation GetIndexChild(string[] index) => mySaved.GetIndexChild(index);

    public DebugProperty2 Property => mySaved.Property;
    public bool IsShortenEnumerable => mySaved.IsShortenEnumerable;
    public IExpressionEvaluator Evaluator => mySaved.Evaluator;
    public IPredictiveEvaluation GetResultView() => mySaved.GetResultView();
  }
}
