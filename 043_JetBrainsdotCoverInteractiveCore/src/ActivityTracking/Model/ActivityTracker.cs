// The part's own tracker of the user's activity, written from its callers (the interceptor of the actions, the build
// time's duration): each action, with its parameter after a dot when there is one, goes on to the IDE's usage statistics.
using JetBrains.Application;
using JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface;

namespace JetBrains.dotCover.Interactive.Core.ActivityTracking.Model
{
  using UsageStatistics = Application.ActivityTrackingNew.UsageStatistics;

  [ShellComponent]
  internal class ActivityTracker : IActivityTracker
  {
    private readonly UsageStatistics myUsageStatistics;

    public ActivityTracker(UsageStatistics usageStatistics) => myUsageStatistics = usageStatistics;

    public void TrackAction(string actionId, string parameter) =>
      myUsageStatistics.TrackAction(string.IsNullOrEmpty(parameter) ? actionId : actionId + "." + parameter);
  }
}
