/*
 * Groups local history items by calendar day for the tree view. The time of day is dropped from
 * each timestamp, and one group object is cached per day, so every item from the same day maps to
 * the same instance.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  [ShellComponent]
  public class LocalHistoryByDateGroupingProvider : ITreeGroupProvider<ILocalHistoryItem>
  {
    private readonly Dictionary<DateTime, LocalHistoryByDateGroup> myDateGroups = new Dictionary<DateTime, LocalHistoryByDateGroup>(new EqualityComparer());

    private class EqualityComparer : IEqualityComparer<DateTime>
    {
      public bool Equals(DateTime x, DateTime y)
      {
        return x.Equals(y);
      }

      public int GetHashCode(DateTime obj)
      {
        return obj.GetHashCode();
      }
    }

    public object ExtractGroupObject(ILocalHistoryItem item)
    {
      var date = item.TimeStamp.Date;
      LocalHistoryByDateGroup group;
      // The lock guards the cache against concurrent calls. Entries are never removed, so the
      // cache grows by one entry per distinct day.
      lock (myDateGroups)
      {
        if (!myDateGroups.TryGetValue(date, out group))
        {
          group = new LocalHistoryByDateGroup(date);
          myDateGroups.Add(date, group);
        }
      }
      return group;
    }
  }
}
