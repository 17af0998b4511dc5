// Stand-in for the IDE's modes of the feature suggestions: as usual, or each shown at once (for screenshots).
namespace JetBrains.IDE.FeatureSuggestion
{
  public enum FeatureSuggestionMode
  {
    Default,
    KillScreenshots
  }
}
