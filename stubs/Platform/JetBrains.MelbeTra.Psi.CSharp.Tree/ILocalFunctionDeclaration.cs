// Stand-in for the product's declaration of a local function of C#.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface ILocalFunctionDeclaration : IDeclaration
  {
  }
}
