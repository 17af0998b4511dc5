// Stand-in for the settings key that the settings of patterns and templates are stored under.
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.Resources.Settings
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Patterns and templates")]
  public class PatternsAndTemplatesSettingsKey
  {
  }
}
