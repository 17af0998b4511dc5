// Stand-in for the profiler's description of a configuration's kind of measurement: its settings.
using System.Collections.Generic;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.Info;

namespace JetBrains.Profiler.Windows.Info.Presenter
{
  public static class InfoPresenter
  {
    public static IEnumerable<DescriptionProperty> GetProperties(IInfo info) => ConfigurationParts.Describe(info);
  }
}
