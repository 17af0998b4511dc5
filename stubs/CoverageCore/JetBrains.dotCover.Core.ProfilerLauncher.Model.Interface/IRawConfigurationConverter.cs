// Stand-in for the coverage tool's converter of a coverage configuration into the profiler's configuration that the
// configurator edits and the launcher runs.
using JetBrains.Profiler.Configuration;

namespace JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface
{
  public interface IRawConfigurationConverter
  {
    ProfileConfiguration Convert(ICoverageConfiguration configuration);
  }
}
