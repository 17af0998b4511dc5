// Stand-in for the platform's settings key of the text editor's gutter margin.
using JetBrains.Application.Settings;

namespace JetBrains.TextControl.GutterMargin
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Gutter margin")]
  public class GutterMarginSettingsKey
  {
    [SettingsEntry(true, "Whether the editor shows the gutter margin")]
    public bool UseGutterMargin;
  }
}
