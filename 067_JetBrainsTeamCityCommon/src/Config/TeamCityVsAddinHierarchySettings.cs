/*
 * Declares one settings key under the hierarchy settings with a single flag, WasImported,
 * defaulting to false.
 */
using JetBrains.Application.Settings;
using JetBrains.ProjectModel.Settings.Schema;
using JetBrains.Util;

namespace JetBrains.TeamCity.Common.Config {
  [SettingsKey(typeof(HierarchySettings), "TeamCity VS-Addin settings")]
  public class TeamCityVsAddinHierarchySettings {
    [SettingsEntry(false, "Whether settings was imported from deprecated settings storage or not")]
    public bool WasImported;
  }
}
