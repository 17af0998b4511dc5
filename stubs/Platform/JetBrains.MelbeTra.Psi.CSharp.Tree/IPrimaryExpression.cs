// Stand-in for the product's primary C# expression (a reference, an invocation, a literal).
namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface IPrimaryExpression : ICSharpExpression
  {
  }
}
