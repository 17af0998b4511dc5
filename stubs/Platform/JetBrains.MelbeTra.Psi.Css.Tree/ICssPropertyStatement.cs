// Stand-in for the CSS language engine's statement of a property block: the property it sets (none when it sets none).
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Css.Tree
{
  public interface ICssPropertyStatement : ITreeNode
  {
    ICssProperty Property { get; }
  }
}
