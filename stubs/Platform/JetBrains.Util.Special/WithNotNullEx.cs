// Stand-in for the platform's helper that runs an action on a value that is there.
using System;

namespace JetBrains.Util.Special
{
  public static class WithNotNullEx
  {
    /// <summary>Runs the action on the value unless it is null; hands the value on.</summary>
    public static T WithNotNull<T>(this T value, Action<T> action) where T : class
    {
      if (value != null)
        action(value);
      return value;
    }
  }
}
