// Stand-in for the IDE's condition that an activity was used at least so many times.
using System;

namespace JetBrains.IDE.UsageStatistics
{
  public sealed class ActivityUsedNTimesCondition : IActivityUsageCondition
  {
    public ActivityUsedNTimesCondition(ActivityDescriptor activityDescriptor, int times)
    {
      ActivityDescriptor = activityDescriptor;
      Times = times;
    }

    public ActivityDescriptor ActivityDescriptor { get; }

    public int Times { get; }

    public Action<IActivityUsageCondition> WhenSome { get; set; }
  }
}
