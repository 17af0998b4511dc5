/*
 * Pairs a Visual Studio evaluation with the C# expression that produced it, so the value can be
 * evaluated again and child expressions can be built as syntax. `Expression` turns null once the
 * evaluator's `TimeStamp` differs from the one captured at construction.
 * `ExpressionThoughtTimestamp` returns the stored expression in every case. Value and type members
 * delegate to the current `Evaluation`, which `Reevaluate` replaces. `GetChild` and
 * `GetIndexChild` wrap plain child evaluations in new saved evaluations. The child's expression is
 * the parent expression cast to a type, followed by a member access or an indexer.
 */
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.CSharp.Util;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;
using JetBrains.Application.Threading;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  public class VSPredictiveSavedEvaluation : IPredictiveSavedEvaluation, IVSPredictiveEvaluation
  {
    private readonly VSExpressionEvaluator myVSExpressionEvaluator;
    private readonly ITreeNode myExpression;
    private readonly int myExpressionTimeStamp;

    public bool IsTrueSaved => true;
    public ITreeNode Expression
    {
      get
      {
        // A timestamp mismatch marks the expression as belonging to an earlier evaluator state, so
        // callers get null instead of a stale tree.
        if (myExpressionTimeStamp != myVSExpressionEvaluator.TimeStamp)
          return null;
        return myExpression;
      }
    }
    public ITreeNode ExpressionThoughtTimestamp => myExpression;

    public VSPredictiveEvaluation Evaluation { get; private set; }
    /// <summary>
    /// Reaches the debug property through the explicit interface member on the current
    /// `Evaluation`.
    /// </summary>
    public DebugProperty2 Property => ((IVSPredictiveEvaluation)Evaluation).Property;

    public VSPredictiveSavedEvaluation(VSPredictiveEvaluation evaluation, ICSharpExpression expression,
                                       VSExpressionEvaluator vsExpressionEvaluator)
    {
      Evaluation = evaluation;
      myVSExpressionEvaluator = vsExpressionEvaluator;
      myExpression = expression;
      myExpressionTimeStamp = myVSExpressionEvaluator.TimeStamp;
    }


    public Task<IPredictiveSavedEvaluation> EvaluateChild(DeclaredElementInstance<IClrDeclaredElement> element, DebuggerState2 state)
    {
      // Type members are evaluated without the debugger state, while index elements pass it along;
      // any other element kind yields a completed task with null.
      switch (element.Element)
      {
        case ITypeMember typeMember:
          return myVSExpressionEvaluator.EvaluateChild(this,
            new TypeMemberInstance(typeMember, element.Substitution));
        case IndexDebuggerElement indexElement:
          return myVSExpressionEvaluator.EvaluateChild(this,
            new DeclaredElementInstance<IndexDebuggerElement>(indexElement, element.Substitution), state);
      }

      return Task.FromResult<IPredictiveSavedEvaluation>(null);
    }

    public async Task<IPredictiveEvaluation> Reevaluate()
    {
      // Re-evaluates with the captured expression regardless of timestamp, since the evaluator
      // may have moved on.
      Evaluation = (VSPredictiveEvaluation) await myVSExpressionEvaluator.EvaluateAsync(ExpressionThoughtTimestamp, true, IsShortenEnumerable);
      // Later member reads delegate to this new evaluation.
      return Evaluation;
    }

    #region IPredictiveEvaluation

    /// <summary>
    /// These members read the current `Evaluation` on every call, so after `Reevaluate` they
    /// reflect the new result.
    /// </summary>
    public string Value => Evaluation.Value;
    public IType Type => Evaluation.Type;
    public IProject Project => Evaluation.Project;
    public IPsiModule PsiModule => Evaluation.PsiModule;
    public bool HasChildren => Evaluation.HasChildren;
    public string Error => Evaluation.Error;
    public bool IsException => Evaluation.IsException;
    public bool IsShortenEnumerable => Evaluation.IsShortenEnumerable;
    /// <summary>
    /// Returns the saved evaluator, not the wrapped evaluation's evaluator.
    /// </summary>
    public IExpressionEvaluator Evaluator => myVSExpressionEvaluator;
    public long GetPointer() => Evaluation.GetPointer();

    public IPredictiveEvaluation GetChild(string name, string containingType = null)
    {
      var child = Evaluation.GetChild(name, containingType);
      // A child that is already a saved evaluation carries its own expression and is returned
      // unchanged.
      if (child is IPredictiveSavedEvaluation)
        return child;

      // The raw stored expression is used regardless of timestamp; without it the child is
      // returned unwrapped.
      if (child is VSPredictiveEvaluation vsChild && myExpression != null)
      {
        var factory = CSharpElementFactory.GetInstance(myExpression);

        ICSharpExpression expression;
        using (ReadLockCookie.Create())
        {
          // The cast target is the given containing type, or else this value's own type name.
          var typeUsage = factory.CreateTypeUsage(containingType ?? Type.GetLongPresentableName(CSharpLanguage.Instance));
          // In both templates, $0 is the parent expression, $2 the cast type, and $1 the member
          // name or the index text. A plain name gives a member access: for expression `a`, name
          // "Count" and type `List<int>`, the result is `((List<int>)a).Count`. A bracketed name
          // such as "[1]" has its brackets stripped and becomes `((List<int>)a)[1]`.
          if (!name.StartsWith("[") || !name.EndsWith("]"))
          {
            expression = factory.CreateReferenceExpression("(($2)$0).$1", myExpression, name, typeUsage);
          }
          else
          {
            expression = factory.CreateExpression("(($2)$0)[$1]", myExpression,
              name.Substring(1, name.Length - 2), typeUsage);
          }
        }
        return new VSPredictiveSavedEvaluation(vsChild, expression, myVSExpressionEvaluator);
      }

      return child;
    }

    /// <summary>
    /// The results view is returned as a plain evaluation, without an expression.
    /// </summary>
    public IPredictiveEvaluation GetResultView()
    {
      return Evaluation.GetResultView();
    }

    public IPredictiveEvaluation GetIndexChild(string[] index)
    {
      var child = Evaluation.GetIndexChild(index);
      if (child is IPredictiveSavedEvaluation)
        return child;

      if (child is VSPredictiveEvaluation vsChild && myExpression != null)
      {
        var factory = CSharpElementFactory.GetInstance(myExpression);

        // Here the cast always uses this value's own type.
        var typeUsage = factory.CreateTypeUsage(Type.GetLongPresentableName(CSharpLanguage.Instance));
        // Index strings are inserted as literal text: for index {"0", "1"} the template becomes
        // "(($1)$0)[0, 1]", giving for example `((int[,])a)[0, 1]`.
        var builder = new StringBuilder("(($1)$0)[");
        builder.AppendDelimited(index, i => i.ToString(), ", ");
        builder.Append("]");

        ICSharpExpression expression;
        using (ReadLockCookie.Create())
        {
          expression = factory.CreateExpression(builder.ToString(), myExpression, typeUsage);
        }

        return new VSPredictiveSavedEvaluation(vsChild, expression, myVSExpressionEvaluator);
      }

      return child;
    }
    #endregion
  }
}
