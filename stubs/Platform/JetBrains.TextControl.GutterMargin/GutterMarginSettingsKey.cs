// Stand-in for the platform's settings key of the text editor's gutter margin.
using JetBrains.Application.Settings;

namespace JetBrains.TextControl.GutterMargin
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Gutter margin")]
  public class GutterMarginSettingsKey
  {
    [SettingsEntry(true, "Whether the editor shows the gutter margin")]
    public bool UseGutterMargin;

    [SettingsEntry(ContextActionsIndication.Gutter, "How the editor shows that context actions are available")]
    public ContextActionsIndication ContextActionsIndication;
  }
}
