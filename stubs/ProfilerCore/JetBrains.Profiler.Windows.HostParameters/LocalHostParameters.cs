// Stand-in for the profiler's parameters of a host on this machine.
using JetBrains.Profiler.Configuration.HostParameters;

namespace JetBrains.Profiler.Windows.HostParameters
{
  public class LocalHostParameters : IHostParameters
  {
    public bool CanShowElevationDialog { get; set; }

    public RequestedElevationLevel RequestedElevationLevel { get; set; }
  }
}
