// Stand-in for the platform's helpers of enums.
using System;

namespace JetBrains.Util
{
  public static class EnumEx
  {
    public static T[] GetValues<T>() where T : struct => (T[]) Enum.GetValues(typeof(T));

    /// <summary>Whether the value has every bit of the flag.</summary>
    public static bool Has<T>(this T value, T flag) where T : Enum => (Convert.ToInt64(value) & Convert.ToInt64(flag)) == Convert.ToInt64(flag);
  }
}
