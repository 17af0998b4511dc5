// Stand-in for the CSS language engine's rule of a style sheet (an engine, not rebuilt).
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Css.Tree
{
  public interface ICssRule : ITreeNode
  {
  }
}
