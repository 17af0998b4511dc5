// Stand-in for the product's C# block of statements.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface IBlock : ITreeNode
  {
  }
}
