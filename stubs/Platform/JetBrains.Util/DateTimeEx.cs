// Stand-in for the platform's date helpers: a time as Java counts it.
using System;

namespace JetBrains.Util
{
  public static class DateTimeEx
  {
    private static readonly DateTime ourJavaEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>Milliseconds since 1970-01-01 UTC; a time of unspecified kind counts as local.</summary>
    public static long ToJavaTime(this DateTime time) => (long) (time.ToUniversalTime() - ourJavaEpoch).TotalMilliseconds;
  }
}
