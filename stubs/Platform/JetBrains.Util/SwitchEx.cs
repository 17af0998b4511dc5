// Stand-in for the platform's type switch on an object: a branch runs when the object is of its type.
using System;

namespace JetBrains.Util
{
  public static class SwitchEx
  {
    /// <summary>Runs the action when the object is a T; hands back the object to chain the next branch.</summary>
    public static object Switch<T>(this object value, Action<T> action)
    {
      if (value is T typed)
        action(typed);
      return value;
    }

    /// <summary>The function's result when the object is a T, else the object itself for the next branch.</summary>
    public static object Switch<T, TResult>(this object value, Func<T, TResult> function)
    {
      return value is T typed ? function(typed) : value;
    }
  }
}
