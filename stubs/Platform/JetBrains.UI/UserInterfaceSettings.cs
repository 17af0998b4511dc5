// Stand-in for the platform's settings key of the user interface, under which the features keep their views' settings.
using JetBrains.Application.Settings;

namespace JetBrains.UI
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "User interface")]
  public class UserInterfaceSettings
  {
    [SettingsEntry(true, "Override Visual Studio's refactorings")]
    public bool OverrideVsRefactorings;

    [SettingsEntry(false, "Hide Visual Studio's menus that the product overrides")]
    public bool HideVsMenus;

    [SettingsEntry(true, "Open the product's menu with Alt+R")]
    public bool OpenMelbeTraMenuByAltR;
  }
}
