// Stand-in for the platform's settings of the projects that the solution builder never or always builds, each a list of
// project ids.
using JetBrains.Application.Settings;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Solution builder's heuristics")]
  public class SolutionBuilderNextSettings
  {
    [SettingsEntry("", "Projects that are never built")]
    public string NeverBuildProjects;

    [SettingsEntry("", "Projects that are always built")]
    public string AlwaysBuildProjects;
  }
}
