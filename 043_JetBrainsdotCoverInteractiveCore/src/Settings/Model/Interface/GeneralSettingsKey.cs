using System.Reflection;
using JetBrains.Application.Settings;

namespace JetBrains.dotCover.Interactive.Core.Settings.Model.Interface
{
  [SettingsKey(typeof(Missing), "General settings")]
  public class GeneralSettingsKey
  {
    [SettingsEntry(false, "Enable workspace host debug (Internal)")]
    public bool EnableWorkspaceHostDebugInternal { get; set; }
  }
}
