// Stand-in for the IDE's builder of conditions on the user's activities: an action used at least once, all of several.
using System;
using System.Collections.Generic;
using JetBrains.Application.UI.ActionsRevised.Loader;

namespace JetBrains.IDE.UsageStatistics
{
  public static class ActivityUsage
  {
    public static IActivityUsageCondition UsedAtLeastOnce(IActionDefWithId action) =>
      new ActivityUsedNTimesCondition(new ActivityDescriptor(action.ActionId), 1);

    public static IActivityUsageCondition WhenAll(params IActivityUsageCondition[] conditions) => new AllCondition(conditions);

    /// <summary>All of the conditions (the host's statistics tell WhenSome of each one met).</summary>
    private sealed class AllCondition : IActivityUsageCondition
    {
      public AllCondition(IReadOnlyList<IActivityUsageCondition> conditions)
      {
        Conditions = conditions;
      }

      public IReadOnlyList<IActivityUsageCondition> Conditions { get; }

      public Action<IActivityUsageCondition> WhenSome { get; set; }
    }
  }
}
