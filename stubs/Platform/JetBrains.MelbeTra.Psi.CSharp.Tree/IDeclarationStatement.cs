// Stand-in for the product's C# statement that declares locals.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface IDeclarationStatement : ITreeNode
  {
  }
}
