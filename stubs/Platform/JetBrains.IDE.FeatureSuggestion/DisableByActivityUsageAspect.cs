// Stand-in for the IDE's aspect of a suggester that is switched off once the user's activity meets the condition.
using JetBrains.IDE.UsageStatistics;

namespace JetBrains.IDE.FeatureSuggestion
{
  public class DisableByActivityUsageAspect : IFeatureSuggestionAspect
  {
    public DisableByActivityUsageAspect(IActivityUsageCondition condition)
    {
      Condition = condition;
    }

    public IActivityUsageCondition Condition { get; }
  }
}
