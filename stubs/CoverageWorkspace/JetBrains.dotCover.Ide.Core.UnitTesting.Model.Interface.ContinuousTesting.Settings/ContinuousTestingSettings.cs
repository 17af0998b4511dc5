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
  }
}
