// Stand-in for the IDE's aspect of a suggester whose suggestion shows at most so many times.
namespace JetBrains.IDE.FeatureSuggestion
{
  public class SuggestionShowsLimitAspect : IFeatureSuggestionAspect
  {
    public SuggestionShowsLimitAspect(int maximumShowCount)
    {
      MaximumShowCount = maximumShowCount;
    }

    public int MaximumShowCount { get; }
  }
}
