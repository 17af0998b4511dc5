// Stand-in for the product's declaration of a type in a code model tree.
namespace JetBrains.MelbeTra.Psi.Tree
{
  public interface ITypeDeclaration : ITypeMemberDeclaration
  {
  }
}
