// Stand-in for the product's lambda expression of C#.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface ILambdaExpression : ICSharpExpression
  {
  }
}
