// Stand-in for the profiler's description of a configuration's host options: their settings.
using System.Collections.Generic;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.Options;

namespace JetBrains.Profiler.Windows.Options.Presenter
{
  public static class HostOptionsPresenter
  {
    public static IEnumerable<DescriptionProperty> GetProperties(IHostOptions options) => ConfigurationParts.Describe(options);
  }
}
