// Stand-in for the navigation engine's settings of search and navigation: whether the go-to popup searches everything,
// where go to declaration goes from a debugger's value.
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Settings
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Search and navigation")]
  public class SearchAndNavigationSettings
  {
    [SettingsEntry(true, "Whether the go-to popup searches types, members, files and text at once")]
    public bool EnableGotoEverything;

    [SettingsEntry(DebuggerNavigationMode.DeclaredType, "Where go to declaration goes from a debugger's value")]
    public DebuggerNavigationMode DebuggerMode;
  }
}
