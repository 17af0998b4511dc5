// Stand-in for the profiler's options of the host: how its event tracing (ETW) helper is run, and whether profiling
// the same application again is offered.
using JetBrains.Etw;
using JetBrains.Profiler.Configuration.Options;

namespace JetBrains.Profiler.Windows.Options
{
  public class HostOptions : IHostOptions
  {
    public EtwControllerApi.HostLaunchMode EtwHostMode { get; set; }

    public bool UseEtwHostShadowCopy { get; set; }

    /// <summary>Why profiling the same application again is not offered; None when it is.</summary>
    public ReprofileDisableReason ReprofileDisableReason { get; set; }
  }
}
