// Stand-in for the coverage tool's factory of coverage configurations: a new one measures coverage and has no target
// yet.
using JetBrains.Application;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Windows.Info;

namespace JetBrains.dotCover.Core.ProfilerLauncher
{
  [ShellComponent]
  public class ConfigurationFactory : IConfigurationFactory
  {
    public ICoverageConfiguration CreateConfiguration(ConfigurationContext context) =>
      new CoverageConfiguration(new ProfileConfiguration {Info = new CoverageInfo()}, context);
  }
}
