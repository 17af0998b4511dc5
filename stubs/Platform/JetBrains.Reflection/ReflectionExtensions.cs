// Stand-in for the platform's reflection helpers.
using System;
using System.Linq.Expressions;

namespace JetBrains.Reflection
{
  public static class ReflectionExtensions
  {
    /// <summary>The name of the field or property that the expression reads from its parameter.</summary>
    public static string GetInstanceMemberName<T>(Expression<Func<T, object>> expression)
    {
      var body = expression.Body;
      if (body is UnaryExpression convert && convert.NodeType == ExpressionType.Convert)
        body = convert.Operand;
      if (body is MemberExpression member && member.Expression == expression.Parameters[0])
        return member.Member.Name;
      throw new ArgumentException("Expected an instance member access: " + expression, nameof(expression));
    }
  }
}
