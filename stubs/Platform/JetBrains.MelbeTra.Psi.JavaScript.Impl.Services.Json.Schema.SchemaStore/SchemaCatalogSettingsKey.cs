// Stand-in for the JSON engine's settings of a catalog of schemas (an engine, not rebuilt): one indexed key per catalog,
// by its place.
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.Psi.JavaScript.Impl.Services.Json.Schema.SchemaStore
{
  [SettingsIndexedKey(typeof(WellKnownRootKeys.EnvironmentSettings), "JSON schema catalogs", typeof(int))]
  public class SchemaCatalogSettingsKey
  {
    [SettingsEntry("", "Url")] public string Url;
    [SettingsEntry(true, "Enabled")] public bool Enabled;
    [SettingsEntry(0, "Priority")] public int Priority;
  }
}
