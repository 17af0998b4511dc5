/*
 * Declares the two housekeeping flags that gate the DPI warning. DoNotShow defaults to false and
 * is set from the dialog's checkbox. IsDisabled defaults to true, so the dialog stays hidden until
 * that entry is set to false.
 */
using JetBrains.Application.Settings;
using JetBrains.Platform.VisualStudio.SinceVs16.Resources;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Shell.Dpi
{
  [SettingsKey(typeof(WellKnownRootKeys.HousekeepingSettings), typeof(Strings), nameof(Strings.WarningAboutDPIIssueSettingsSettingDescription))]
  public class WarnAboutDpiIssueSettingsKey
  {
    [SettingsEntry(false, typeof(Strings), nameof(Strings.DoNotShowSettingDescription))]
    public bool DoNotShow;
    [SettingsEntry(true, typeof(Strings), nameof(Strings.ControlsWhetherTheWarningDialogIsRequiredSettingDescription))]
    public bool IsDisabled;
  }
}
