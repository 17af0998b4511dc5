// Stand-in for the platform's helpers of numbers.
namespace JetBrains.Util
{
  public static class NumberUtil
  {
    /// <summary>The value, or the limit where the value is greater.</summary>
    public static int AtMost(int value, int limit) => value > limit ? limit : value;
  }
}
