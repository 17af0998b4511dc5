// Stand-in for the MSTest provider's settings: whether a run takes the run settings file that Visual Studio's test
// window chose.
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.UnitTestProvider.MSTest
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "MSTest provider")]
  public class MsTestProviderSettings
  {
    [SettingsEntry(false, "Use the test run configuration that Visual Studio's test window chose")]
    public bool UseTestRunConfigFromMetadataFile;
  }
}
