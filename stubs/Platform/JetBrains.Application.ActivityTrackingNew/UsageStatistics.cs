// Stand-in for the IDE's usage statistics (a host service, not rebuilt): the actions tracked, in order.
using System.Collections.Generic;
using JetBrains.Application;

namespace JetBrains.Application.ActivityTrackingNew
{
  [ShellComponent]
  public class UsageStatistics
  {
    public IList<string> TrackedActions { get; } = new List<string>();

    public void TrackAction(string actionId) => TrackedActions.Add(actionId);
  }
}
