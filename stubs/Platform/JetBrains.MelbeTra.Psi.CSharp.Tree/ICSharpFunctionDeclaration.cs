// Stand-in for the product's declaration of a C# function (a method, constructor, operator or accessor).
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface ICSharpFunctionDeclaration : IDeclaration
  {
  }
}
