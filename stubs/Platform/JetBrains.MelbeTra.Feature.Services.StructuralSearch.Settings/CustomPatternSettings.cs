// Stand-in for the structural search engine's settings of the patterns that the user keeps (the engine is not rebuilt):
// each pattern under its index.
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch.Settings
{
  [SettingsIndexedKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Custom patterns", typeof(GuidIndex))]
  public class CustomPatternSettings
  {
    [SettingsEntry(null, "The pattern with its severity")] public CustomPattern Pattern;
  }
}
