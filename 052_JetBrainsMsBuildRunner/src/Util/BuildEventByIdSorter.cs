using System.Collections.Generic;
using System.Linq;
using JetBrains.Util;
using Microsoft.Build.Framework;

namespace JetBrains.Platform.MsBuild.Util
{
  public static class BuildEventByIdSorter
  {
    /// <summary>
    /// Places first the starts of the requested projects, then, round by round, each start whose
    /// parent instance is placed already; what is never reached is left over.
    /// </summary>
    public static SortedBuildEventResult Sort(IList<FileSystemPath> projectPaths, List<ProjectStartedEventArgs> events, JetBrains.Util.ILogger logger)
    {
      var sorted = new List<ProjectStartedEventArgs>();
      var placedIds = new HashSet<int>();
      var left = events.ToList();
      var placedAny = true;
      while (placedAny)
      {
        var placeable = left.Where(e => projectPaths.Contains(FileSystemPath.TryParse(e.ProjectFile)) ||
                                        e.ParentProjectBuildEventContext != null && placedIds.Contains(e.ParentProjectBuildEventContext.ProjectInstanceId)).ToList();
        foreach (var e in placeable)
        {
          sorted.Add(e);
          placedIds.Add(e.BuildEventContext.ProjectInstanceId);
          left.Remove(e);
        }
        placedAny = placeable.Any();
      }
      logger.Verbose("Sorted {0} project start events, {1} left", sorted.Count, left.Count);
      return new SortedBuildEventResult(sorted, left);
    }
  }
}
