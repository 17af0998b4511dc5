/*
 * Declares the Windows-only Tracing profiling type, whose parameterless constructor chooses
 * PerformanceCounter time measurement.
 */
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  [WindowsOptionFilter]
  [ExplicitGroupDefinition("profiling-type", "Tracing")]
  public class TracingProfileTypeOptions : PerformanceProfileTypeOptions
  {
    /// <summary>
    /// Lets callers pick another measurement, such as CpuInstruction, instead of the
    /// PerformanceCounter default.
    /// </summary>
    public TracingProfileTypeOptions(PerformanceTimeMeasurement timeMeasurement)
      : base(ProfileType.Tracing, timeMeasurement)
    {
    }

    public TracingProfileTypeOptions()
      : this(PerformanceTimeMeasurement.PerformanceCounter)
    {
    }
  }
}
