// Stand-in for the platform's helpers on values that may be missing.
namespace JetBrains.Util
{
  public static class NullableEx
  {
    public static T? ToNullable<T>(this T value) where T : struct => value;
  }
}
