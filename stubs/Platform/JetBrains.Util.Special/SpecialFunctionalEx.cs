// Stand-in for the platform's functional helpers on any value.
using System;

namespace JetBrains.Util.Special
{
  public static class SpecialFunctionalEx
  {
    /// <summary>The function of the value, or the default of the result when the value is null.</summary>
    public static TResult IfNotNull<T, TResult>(this T value, Func<T, TResult> function) where T : class =>
      value == null ? default(TResult) : function(value);

    /// <summary>The function of the value, or the given result when the value is null.</summary>
    public static TResult IfNotNull<T, TResult>(this T value, Func<T, TResult> function, TResult whenNull) where T : class =>
      value == null ? whenNull : function(value);

    /// <summary>Runs the action on the value and hands the value on.</summary>
    public static T With<T>(this T value, Action<T> action)
    {
      action(value);
      return value;
    }
  }
}
