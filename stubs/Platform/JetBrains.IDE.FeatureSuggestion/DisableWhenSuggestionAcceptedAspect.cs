// Stand-in for the IDE's aspect of a suggester that is switched off once its suggestion is accepted.
namespace JetBrains.IDE.FeatureSuggestion
{
  public sealed class DisableWhenSuggestionAcceptedAspect : IFeatureSuggestionAspect
  {
    public static readonly DisableWhenSuggestionAcceptedAspect Instance = new DisableWhenSuggestionAcceptedAspect();
  }
}
