// Stand-in for the coverage tool's converter of a coverage configuration into the profiler's: a copy of the one it was
// made from (an empty one where there is none), with the target and the filters that were set on it.
using JetBrains.Application;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.Profiler.Windows.Info;

namespace JetBrains.dotCover.Core.ProfilerLauncher
{
  [ShellComponent]
  public class RawConfigurationConverter : IRawConfigurationConverter
  {
    public ProfileConfiguration Convert(ICoverageConfiguration configuration)
    {
      var coverage = (CoverageConfiguration) configuration;
      var result = coverage.ProfileConfiguration?.Clone() ?? new ProfileConfiguration();
      if (coverage.Executable != null)
      {
        var argument = result.Argument as StandaloneArgument ?? new StandaloneArgument();
        argument.FileName = coverage.Executable;
        argument.Arguments = coverage.Arguments;
        argument.WorkingDirectory = coverage.WorkingDirectory;
        result.Argument = argument;
      }
      var scope = (result.Info as CoverageInfo)?.InjectInfo?.Scope;
      result.Info = new CoverageInfo
      {
        InjectInfo = new InjectInfo
        {
          Scope = new InjectScope
          {
            PatternFilters = coverage.Filters != null ? FiltersConverter.ToProfilerFilters(coverage.Filters) : scope?.PatternFilters,
            DenyAttributeFilters = coverage.AttributeFilters != null ? FiltersConverter.ToProfilerFilters(coverage.AttributeFilters) : scope?.DenyAttributeFilters
          }
        }
      };
      return result;
    }
  }
}
