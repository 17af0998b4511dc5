// Stand-in for the profiler's timeline measurement.
using JetBrains.Profiler.Configuration.Info;

namespace JetBrains.Profiler.Windows.Info
{
  public class TimelineInfo : IInfo
  {
    public bool StartImmediately { get; set; }

    public bool EnableNativeAllocations { get; set; }

    public bool EnableTpl { get; set; }
  }
}
