// Stand-in for the JSON engine's settings of a feature of JSON files (an engine, not rebuilt): one indexed key per
// feature, by its id.
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.Psi.JavaScript.Services.Json
{
  [SettingsIndexedKey(typeof(WellKnownRootKeys.EnvironmentSettings), "JSON features", typeof(string))]
  public class JsonFeaturesSettingsKey
  {
    [SettingsEntry("", "Id")] public string Id;
    [SettingsEntry(false, "Enabled")] public bool IsEnabled;
    [SettingsEntry("", "File mask")] public string FileMask;
    [SettingsEntry("", "Schema")] public string Schema;
    [SettingsEntry("", "Path mask")] public string PathMask;
    [SettingsEntry("", "Feature id")] public string FeatureId;
  }
}
