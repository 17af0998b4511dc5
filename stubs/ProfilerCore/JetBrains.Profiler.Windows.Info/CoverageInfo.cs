// Stand-in for the profiler's coverage measurement: what the core injects into the code it covers.
using JetBrains.Profiler.Configuration.Info;

namespace JetBrains.Profiler.Windows.Info
{
  public class CoverageInfo : IInfo
  {
    public InjectInfo InjectInfo { get; set; } = new InjectInfo();
  }
}
