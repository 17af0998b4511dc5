// Stand-in for the product's C# invocation of a method or delegate.
namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public interface IInvocationExpression : IPrimaryExpression
  {
  }
}
