// Stand-in for the CSS language engine's block of a rule set's properties: its statements in order.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Css.Tree
{
  public interface ICssPropertyBlock : ITreeNode
  {
    TreeNodeCollection<ICssPropertyStatement> Statements { get; }
  }
}
