// Stand-in for the unit testing framework's default provider of the run settings file: the project file's, else the
// one set in the test runner's settings.
using JetBrains.Application.Settings;
using JetBrains.MelbeTra.UnitTestFramework.Settings;
using JetBrains.ProjectModel;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.MelbeTra.UnitTestFramework.Execution.TestRunner.RunSettings
{
  [SolutionComponent]
  public class DefaultRunSettingsFileProvider : RunSettingsFileProviderBase
  {
    public DefaultRunSettingsFileProvider(ISolution solution, ISettingsStore settingsStore) : base(solution, settingsStore)
    {
    }

    protected override string TryGetRunSettingsFilePath(IProject project, TargetFrameworkId targetFrameworkId) =>
      TryGetFromProjectFile(project, targetFrameworkId) ??
      SettingsStore.BindToContextTransient(ContextRange.ApplicationWide).GetValue((UnitTestRunnerSettings settings) => settings.RunConfigurationFilename);
  }
}
