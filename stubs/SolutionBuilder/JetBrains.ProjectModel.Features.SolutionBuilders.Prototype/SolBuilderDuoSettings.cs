// Stand-in for the platform's settings of the solution builder.
using JetBrains.Application.Settings;
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Solution builder")]
  public class SolBuilderDuoSettings
  {
    [SettingsEntry(UseMsbuildSolutionBuilderFlag.UseVisualStudioSolutionBuilders, "The solution builder that builds")]
    public UseMsbuildSolutionBuilderFlag UseMsbuildSolutionBuilder;

    [SettingsEntry(SolBuildEventImportance.Normal, "The least importance of the build events shown")]
    public SolBuildEventImportance RequiredBuildEventImportance;
  }
}
