// Stand-in for the platform's settings key of the UI's layout, under which the windows' presentation settings are stored.
using JetBrains.Application.Settings;

namespace JetBrains.Application.UI.Settings
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Layout")]
  public class LayoutSettings
  {
  }
}
