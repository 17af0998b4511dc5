// Stand-in for the profiler's description of a configuration's target: a launched program is titled by its path, and
// each target is described by its settings.
using System.Collections.Generic;
using JetBrains.Profiler.Configuration;

namespace JetBrains.Profiler.Windows.Argument.Presenter
{
  public static class ArgumentsPresenter
  {
    /// <summary>The program's path, which may be shortened, for a launched program; null for other targets.</summary>
    public static TitleProperty GetTitleValue(IArgument argument) =>
      argument is StandaloneArgument standalone && standalone.FileName != null
        ? new TitleProperty(standalone.FileName, TitlePropertyFlags.Shortable, standalone.FileName, standalone.FileName)
        : null;

    public static IEnumerable<DescriptionProperty> GetTitleProperties(IArgument argument) => ConfigurationParts.Describe(argument);
  }
}
