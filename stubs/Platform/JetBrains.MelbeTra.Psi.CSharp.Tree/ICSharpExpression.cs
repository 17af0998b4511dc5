// Stand-in for the product's C# expression in a code model tree.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface ICSharpExpression : IExpression
  {
  }
}
