// Stand-in for the product's declaration in a code model tree: the element it declares.
namespace JetBrains.MelbeTra.Psi.Tree
{
  public interface IDeclaration : ITreeNode
  {
    IDeclaredElement DeclaredElement { get; }
  }
}
