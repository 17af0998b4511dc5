// Stand-in for the usage statistics' tracker of the user's activity (a service that reports to the maker, not rebuilt):
// each tracked action is only written to the log.
using JetBrains.Application;
using JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Interactive.Core.ActivityTracking.Model
{
  [ShellComponent]
  internal class ActivityTracker : IActivityTracker
  {
    private readonly ILogger myLogger = Logger.GetLogger(typeof(ActivityTracker));

    public void TrackAction(string actionId, string parameter)
    {
      myLogger.Info($"Action {actionId} {parameter}".TrimEnd());
    }
  }
}
