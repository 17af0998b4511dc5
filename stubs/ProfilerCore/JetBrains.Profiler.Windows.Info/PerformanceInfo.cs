// Stand-in for the profiler's performance measurement: how calls are measured and how time is counted.
using JetBrains.Profiler.Configuration.Info;

namespace JetBrains.Profiler.Windows.Info
{
  public class PerformanceInfo : IInfo
  {
    public bool StartImmediately { get; set; }

    public MeasureType MeasureType { get; set; }

    public MeterKind MeterKind { get; set; }

    public bool UseStackWalkAsyncOnUnixBeforeNetCore31 { get; set; }
  }
}
