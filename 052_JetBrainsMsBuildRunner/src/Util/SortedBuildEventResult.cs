using System.Collections.Generic;
using Microsoft.Build.Framework;

namespace JetBrains.Platform.MsBuild.Util
{
  /// <summary>
  /// Project start events in an order where each follows its parent's, and those that could not be
  /// placed because their parent is unknown.
  /// </summary>
  public class SortedBuildEventResult
  {
    public SortedBuildEventResult(List<ProjectStartedEventArgs> sortedEvents, List<ProjectStartedEventArgs> leftEvents)
    {
      SortedEvents = sortedEvents;
      LeftEvents = leftEvents;
    }

    public List<ProjectStartedEventArgs> SortedEvents { get; private set; }
    public List<ProjectStartedEventArgs> LeftEvents { get; private set; }
  }
}
