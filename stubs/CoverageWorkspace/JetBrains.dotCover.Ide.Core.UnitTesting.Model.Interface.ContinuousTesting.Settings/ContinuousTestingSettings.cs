// Stand-in for the coverage tool's settings of continuous testing.
using System.Reflection;
using JetBrains.Application.Settings;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting.Settings
{
  [SettingsKey(typeof(Missing), "Continuous testing settings")]
  public class ContinuousTestingSettings
  {
    [SettingsEntry(ContinuousTestingTriggerMode.SaveDocument, "What starts continuous testing")]
    public ContinuousTestingTriggerMode TriggerMode;

    [SettingsEntry(true, "Whether the status bar shows continuous testing's indicator")]
    public bool ShowStatusBarIndicator;

    [SettingsEntry(false, "Whether all files of the tests' folder are shadow-copied, not only assemblies and symbol files")]
    public bool ShadowCopyAllFiles;

    [SettingsEntry(false, "Whether changes are detected from the code model")]
    public bool UsePsiBasedChangesDetection;
  }
}
