// Stand-in for the CSS language engine's property: its name's identifier and its value (either null when not written).
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Css.Tree
{
  public interface ICssProperty : ITreeNode
  {
    ICssIdentifier Identifier { get; }

    ITreeNode Value { get; }
  }
}
