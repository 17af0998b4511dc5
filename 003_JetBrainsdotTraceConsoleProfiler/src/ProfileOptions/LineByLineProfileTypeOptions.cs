/*
 * Declares the LineByLine profiling type, offered only on Windows; it carries a time measurement
 * setting, which the parameterless constructor sets to PerformanceCounter.
 */
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  [WindowsOptionFilter]
  [ExplicitGroupDefinition("profiling-type", "LineByLine")]
  public class LineByLineProfileTypeOptions: PerformanceProfileTypeOptions
  {
    public LineByLineProfileTypeOptions(PerformanceTimeMeasurement timeMeasurement)
      : base(ProfileType.LineByLine, timeMeasurement)
    {
    }

    public LineByLineProfileTypeOptions()
      : this(PerformanceTimeMeasurement.PerformanceCounter)
    {
    }
  }
}
