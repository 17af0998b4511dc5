// Stand-in for the platform's helpers that make time spans.
using System;

namespace JetBrains.Util
{
  public static class TimeSpanEx
  {
    public static TimeSpan Seconds(this int seconds) => TimeSpan.FromSeconds(seconds);

    public static TimeSpan Seconds(this double seconds) => TimeSpan.FromSeconds(seconds);
  }
}
