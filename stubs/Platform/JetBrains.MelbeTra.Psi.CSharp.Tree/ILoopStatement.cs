// Stand-in for the product's C# loop statement (for, foreach, while, do).
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface ILoopStatement : ITreeNode
  {
  }
}
