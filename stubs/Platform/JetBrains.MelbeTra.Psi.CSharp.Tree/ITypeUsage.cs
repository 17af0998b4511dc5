// Stand-in for the product's C# use of a type in code.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface ITypeUsage : ITreeNode
  {
  }
}
