// Stand-in for the platform's settings that an options page edits (the dialog that gives them is the host's).

namespace JetBrains.Application.UI.Options
{
  public class OptionsSettingsSmartContext
  {
  }
}
