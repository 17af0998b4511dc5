// Stand-in for the platform's stopwatch kept in a local: the time elapsed since it started.
using System;
using System.Diagnostics;

namespace JetBrains.Util
{
  public readonly struct LocalStopwatch
  {
    private readonly Stopwatch myStopwatch;

    private LocalStopwatch(Stopwatch stopwatch)
    {
      myStopwatch = stopwatch;
    }

    public static LocalStopwatch StartNew() => new LocalStopwatch(Stopwatch.StartNew());

    public TimeSpan Elapsed => myStopwatch.Elapsed;
  }
}
