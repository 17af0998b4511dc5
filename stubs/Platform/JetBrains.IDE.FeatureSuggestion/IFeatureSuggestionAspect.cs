// Stand-in for the IDE's aspect of a suggester (when it stops, how often it shows).
namespace JetBrains.IDE.FeatureSuggestion
{
  public interface IFeatureSuggestionAspect
  {
  }
}
