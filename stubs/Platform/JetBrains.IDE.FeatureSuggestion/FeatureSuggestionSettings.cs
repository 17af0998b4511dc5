// Stand-in for the IDE's settings of the feature suggestions, under which each suggester keeps its own.
using JetBrains.Application.Settings;

namespace JetBrains.IDE.FeatureSuggestion
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Feature suggestions")]
  public class FeatureSuggestionSettings
  {
  }
}
