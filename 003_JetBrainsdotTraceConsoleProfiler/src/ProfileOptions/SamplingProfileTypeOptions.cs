/*
 * Declares Sampling, the default profiling type group, whose parameterless constructor sets
 * PerformanceCounter time measurement.
 */
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  [ExplicitGroupDefinition("profiling-type", "Sampling", IsDefault = true)]
  public class SamplingProfileTypeOptions : PerformanceProfileTypeOptions
  {
    public SamplingProfileTypeOptions(PerformanceTimeMeasurement timeMeasurement)
      : base(ProfileType.Sampling, timeMeasurement)
    {
    }

    public SamplingProfileTypeOptions()
      : this(PerformanceTimeMeasurement.PerformanceCounter)
    {
    }

    /// <summary>
    /// Offered only off Windows; the field named AllowAsyncStackWalk is set through the
    /// support-earlier-net-core flag, and no constructor sets it.
    /// </summary>
    [MacAndLinuxOptionFilter]
    [BoolOption("support-earlier-net-core", HelpText =
        "Enable support for .NET Core 3.0 and earlier. " +
        "Note that because of .NET Core limitations, the profiled application may hang or crash during profiling.")]
    public readonly bool AllowAsyncStackWalk;
  }
}
