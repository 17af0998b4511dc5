// Stand-in for the platform's description of an expression of the code that the debugger evaluates (made from the code
// model's expressions, which are not in the repository): its nodes, the text shown for it, and the text evaluated
// where that differs from the code's.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Feature.Services.Debugger
{
  public class EvaluationExpressionInfo
  {
    public EvaluationExpressionInfo()
    {
    }

    public EvaluationExpressionInfo(TreeRange range, string displayText = null, string actualExpression = null)
    {
      Range = range;
      DisplayText = displayText;
      ActualExpression = actualExpression;
    }

    /// <summary>The expression of the node, evaluated on the value of its qualifier where it has one.</summary>
    public EvaluationExpressionInfo(ITreeNode node, ITreeNode qualifier, string actualExpression, string displayText)
      : this(new TreeRange(node), displayText, actualExpression)
    {
      Qualifier = qualifier;
    }

    public TreeRange Range { get; }

    /// <summary>The node whose value the expression is taken on; null for none.</summary>
    public ITreeNode Qualifier { get; }

    /// <summary>Null to show the code's text.</summary>
    public string DisplayText { get; }

    /// <summary>Null to evaluate the code's text.</summary>
    public string ActualExpression { get; }

    /// <summary>The texts of the expression evaluated and those shown in their place.</summary>
    public System.Collections.Generic.IDictionary<string, string> ActualToDisplayExpressionMapping { get; } =
      new System.Collections.Generic.Dictionary<string, string>();
  }
}
