// Stand-in for the CSS language engine's identifier: its name.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Css.Tree
{
  public interface ICssIdentifier : ITreeNode
  {
    string Name { get; }
  }
}
