// Stand-in for the IDE integration's settings key of the inline hints in Visual Studio's editor.
using JetBrains.Application.Settings;

namespace JetBrains.VsIntegration.TextControl.IntraTextAdornments
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Inline hints in Visual Studio's editor")]
  public class VsIntraTextAdornmentSettings
  {
    [SettingsEntry(true, "Whether Visual Studio's own inline hints are turned off")]
    public bool DisableVsParameterNameHints;

    [SettingsEntry(true, "Whether the user is told once that Visual Studio's inline hints were turned off")]
    public bool ShowVsParameterNameHintsDisableNotification;
  }
}
