// Stand-in for the unit testing framework's helper that calls a generic method with type arguments known only at run
// time.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace JetBrains.MelbeTra.UnitTestFramework.Common.Utils
{
  public static class Call
  {
    /// <summary>Calls the generic method that the expression calls, on the same object with the same arguments, with the
    /// given type arguments in place of its own.</summary>
    public static T Generic<T>(Expression<Func<T>> call, Type[] typeArguments)
    {
      var methodCall = (MethodCallExpression) call.Body;
      var method = methodCall.Method.GetGenericMethodDefinition().MakeGenericMethod(typeArguments);
      var target = methodCall.Object == null ? null : Expression.Lambda(methodCall.Object).Compile().DynamicInvoke();
      var arguments = methodCall.Arguments.Select(argument => Expression.Lambda(argument).Compile().DynamicInvoke()).ToArray();
      try
      {
        return (T) method.Invoke(target, arguments);
      }
      catch (TargetInvocationException exception)
      {
        throw exception.InnerException;
      }
    }
  }
}
