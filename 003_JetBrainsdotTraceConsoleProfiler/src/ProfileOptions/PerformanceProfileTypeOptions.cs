/*
 * Base for profiling types that also carry a time measurement; the constructor fixes both the type
 * and the measurement, and the public readonly field exposes the measurement.
 */
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  public abstract class PerformanceProfileTypeOptions : ProfileTypeOptionsBase
  {
    /// <summary>
    /// DefaultValue2 lists two default candidates, PerformanceCounter and CpuInstruction, instead
    /// of a single DefaultValue.
    /// </summary>
    [EnumOption("time-measurement", typeof(PerformanceTimeMeasurement), DefaultValue2 = new object[] {PerformanceTimeMeasurement.PerformanceCounter, PerformanceTimeMeasurement.CpuInstruction},
                HelpText = "Defines how dotTrace calculates time. Default: ${DefaultValue}. For details, refer to dotTrace online help")]
    public readonly PerformanceTimeMeasurement TimeMeasurement;

    protected PerformanceProfileTypeOptions(ProfileType type, PerformanceTimeMeasurement timeMeasurement)
      : base(type)
    {
      TimeMeasurement = timeMeasurement;
    }
  }
}
