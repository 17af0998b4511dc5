using JetBrains.Application.Settings;

namespace JetBrains.Psi.Features.UI.Shell
{
  /// <summary>
  /// The quick search box's state kept in the application-wide settings: whether it shows matching rows only.
  /// </summary>
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Quick search box")]
  public class QuickSearchBoxSettings
  {
    [SettingsEntry(false, "Show matching rows only")]
    public bool FilterChecked;
  }
}
