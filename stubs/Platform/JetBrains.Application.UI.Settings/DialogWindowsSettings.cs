// Stand-in for the platform's settings key of the layouts of dialog windows.
using JetBrains.Application.Settings;

namespace JetBrains.Application.UI.Settings
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Dialog windows")]
  public class DialogWindowsSettings
  {
  }
}
