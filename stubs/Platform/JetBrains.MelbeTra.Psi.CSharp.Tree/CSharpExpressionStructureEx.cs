// Stand-in for the product's structure and types of C#'s expressions (the code model is an engine, not rebuilt): the
// stand-ins' trees have no children, so an invocation's invoked expression and a reference's qualifier are none; an
// expression without parentheses is its own operand; the code model infers no types, so an expression's type is
// unknown.
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Psi.CSharp.Tree
{
  public static class CSharpExpressionStructureEx
  {
    private static readonly IExpressionType ourUnknown = new UnknownExpressionType();

    extension(IInvocationExpression invocation)
    {
      public ICSharpExpression InvokedExpression => null;
    }

    extension(IReferenceExpression reference)
    {
      public ICSharpExpression QualifierExpression => null;
    }

    public static ICSharpExpression GetOperandThroughParenthesis(this ICSharpExpression expression) => expression;

    public static IExpressionType GetExpressionType(this ICSharpExpression expression) => ourUnknown;

    /// <summary>The expression's type; null where it is not known.</summary>
    public static IType Type(this ICSharpExpression expression) => null;

    private sealed class UnknownExpressionType : IExpressionType
    {
      public bool IsUnknown => true;

      public IType ToIType() => null;
    }
  }
}
