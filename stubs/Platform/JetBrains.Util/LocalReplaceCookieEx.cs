// Stand-in for the platform's cookie that gives a field of an object another value until disposed, then the old one
// back.
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace JetBrains.Util
{
  public static class LocalReplaceCookieEx
  {
    /// <summary>The field is the one that the expression reads of the object.</summary>
    public static IDisposable LocalReplaceCookie<T, TValue>(this T owner, Expression<Func<T, TValue>> field, TValue value)
    {
      var info = (FieldInfo) ((MemberExpression) field.Body).Member;
      var old = (TValue) info.GetValue(owner);
      info.SetValue(owner, value);
      return JetBrains.DataFlow.Disposable.CreateAction(() => info.SetValue(owner, old));
    }
  }
}
