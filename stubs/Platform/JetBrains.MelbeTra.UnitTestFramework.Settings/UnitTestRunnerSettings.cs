// Stand-in for the unit testing framework's settings of the test runner: the run settings file to use, or whether to
// find one in the solution.
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.UnitTestFramework.Settings
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Unit test runner")]
  public class UnitTestRunnerSettings
  {
    [SettingsEntry(false, "Find the run settings file in the solution")]
    public bool AutoDetectRunConfigurationFile;

    [SettingsEntry(null, "The run settings file")]
    public string RunConfigurationFilename;
  }
}
