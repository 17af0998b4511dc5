// Stand-in for the product's C# top-level statements of a program.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface ITopLevelCode : ITreeNode
  {
  }
}
