// Stand-in for the profiler's reasons not to offer profiling the same application again.
namespace JetBrains.Profiler.Windows.Options
{
  public enum ReprofileDisableReason
  {
    None,

    /// <summary>The program profiles itself (through the profiler's API), so it is not run again by the profiler.</summary>
    ProfilingInProcess
  }
}
