// Stand-in for the platform's helpers of enums.
using System;

namespace JetBrains.Util
{
  public static class EnumEx
  {
    public static T[] GetValues<T>() where T : struct => (T[]) Enum.GetValues(typeof(T));
  }
}
