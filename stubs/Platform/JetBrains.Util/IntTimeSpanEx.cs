// Stand-in for the platform's time spans written as numbers.
using System;

namespace JetBrains.Util
{
  public static class IntTimeSpanEx
  {
    public static TimeSpan Milliseconds(this int milliseconds) => TimeSpan.FromMilliseconds(milliseconds);
  }
}
