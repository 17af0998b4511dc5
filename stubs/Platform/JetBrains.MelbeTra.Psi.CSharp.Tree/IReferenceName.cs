// Stand-in for the product's C# name that refers to a type or namespace.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface IReferenceName : ITreeNode
  {
  }
}
