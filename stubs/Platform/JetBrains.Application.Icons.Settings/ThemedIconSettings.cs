// Stand-in for the platform's settings of the icons: the theme that the user chose for them.
using System.Reflection;
using JetBrains.Application.Settings;

namespace JetBrains.Application.Icons.Settings
{
  [SettingsKey(typeof(Missing), "Themed icons")]
  public class ThemedIconSettings
  {
    [SettingsEntry(IconThemeSelection.Automatic, "The theme of the application's icons")]
    public IconThemeSelection IconThemeSelection { get; set; }
  }
}
