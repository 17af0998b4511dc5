// Stand-in for the predictive debugger's saved evaluations (an engine, not rebuilt): an evaluation saved at the
// expression it was made of (its children saved at theirs, looked up by name), and the expressions of a saved
// evaluation's member or element, which need the C# parser (not here: the factory says so).
using System.Threading.Tasks;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation
{
  /// <summary>
  /// ToSaved wraps a non-null evaluation (null stays null) in a SavedEvaluation that forwards every
  /// read to it; EvaluateChild finds the child by short name and saves it under the same
  /// Expression, Reevaluate asks the evaluator again, IsTrueSaved is always false, and both
  /// builders parenthesize Expression first.
  /// </summary>
  public static class SavedEvaluationEx
  {
    public static IPredictiveSavedEvaluation ToSaved(this IPredictiveEvaluation evaluation, ITreeNode expression, IExpressionEvaluator evaluator) =>
      evaluation == null ? null : new SavedEvaluation(evaluation, expression, evaluator);

    public static ICSharpExpression CreateChildExpression(this IPredictiveSavedEvaluation evaluation, TypeMemberInstance member) =>
      CSharpElementFactory.GetInstance(evaluation.Expression).CreateExpression("($0).$1", evaluation.Expression, member.Member.ShortName);

    public static ICSharpExpression CreateElementAccessExpression(this IPredictiveSavedEvaluation evaluation,
      DeclaredElementInstance<IndexDebuggerElement> element, DebuggerState2 state) =>
      CSharpElementFactory.GetInstance(evaluation.Expression).CreateExpression("($0)[$1]", evaluation.Expression, string.Join(", ", element.Element.Index));

    private sealed class SavedEvaluation : IPredictiveSavedEvaluation
    {
      private readonly IPredictiveEvaluation myEvaluation;
      private readonly IExpressionEvaluator myEvaluator;

      public SavedEvaluation(IPredictiveEvaluation evaluation, ITreeNode expression, IExpressionEvaluator evaluator)
      {
        myEvaluation = evaluation;
        Expression = expression;
        myEvaluator = evaluator;
      }

      public bool IsTrueSaved => false;
      public ITreeNode Expression { get; }
      public string Value => myEvaluation.Value;
      public IType Type => myEvaluation.Type;
      public IProject Project => myEvaluation.Project;
      public IPsiModule PsiModule => myEvaluation.PsiModule;
      public bool HasChildren => myEvaluation.HasChildren;
      public string Error => myEvaluation.Error;
      public bool IsException => myEvaluation.IsException;
      public long GetPointer() => myEvaluation.GetPointer();
      public IPredictiveEvaluation GetChild(string name, string containingType = null) => myEvaluation.GetChild(name, containingType);
      public IPredictiveEvaluation GetIndexChild(string[] index) => myEvaluation.GetIndexChild(index);

      public Task<IPredictiveSavedEvaluation> EvaluateChild(DeclaredElementInstance<IClrDeclaredElement> element, DebuggerState2 state) =>
        Task.FromResult(myEvaluation.GetChild(element.Element.ShortName).ToSaved(Expression, myEvaluator));

      public Task<IPredictiveEvaluation> Reevaluate() => myEvaluator.EvaluateAsync(Expression);
    }
  }
}
