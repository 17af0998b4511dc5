// Stand-in for the platform's settings of how the build results show.
using JetBrains.Application.Settings;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Build results")]
  public class SolBuilderDuoViewSettings
  {
    [SettingsEntry(ShowBuildResultsMode.Default, "When the build results show")]
    public ShowBuildResultsMode ShowBuildResultsMode;

    [SettingsEntry(false, "The build results show in the new tool window")]
    public bool ShowNewPresentation;
  }
}
