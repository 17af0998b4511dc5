// Stand-in for the profiler's description of a configuration's core options: their settings.
using System.Collections.Generic;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.Options;

namespace JetBrains.Profiler.Windows.Options.Presenter
{
  public static class CoreOptionsPresenter
  {
    public static IEnumerable<DescriptionProperty> GetProperties(ICoreOptions options) => ConfigurationParts.Describe(options);
  }
}
