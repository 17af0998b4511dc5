// Stand-in for the CSS language engine's list of a rule set's selectors.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Css.Tree
{
  public interface ICssRulesetDeclarationList : ITreeNode
  {
  }
}
