// Stand-in for the platform's helper that raises a property's change, naming the property by an expression.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace JetBrains.Common.Util
{
  public static class PropertyChangedEx
  {
    /// <summary>Raises the change of the property that the expression reads, when anyone listens.</summary>
    public static void Raise<T>(this PropertyChangedEventHandler handler, object sender, Expression<Func<T>> property)
    {
      handler?.Invoke(sender, new PropertyChangedEventArgs(((MemberExpression) property.Body).Member.Name));
    }
  }
}
