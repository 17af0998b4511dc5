// Stand-in for the product's declaration of a type's member in a code model tree.
namespace JetBrains.MelbeTra.Psi.Tree
{
  public interface ITypeMemberDeclaration : IDeclaration
  {
  }
}
