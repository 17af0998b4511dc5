/*
 * Helpers for local history: finding a file's history across combined items, ordering items for
 * revert, serializing timestamps and opening files. GetHistoryBefore and GetHistoryAfter both
 * collect matching items through GetFullHistoryForProjectFile, sorted newest first, and report
 * where the given item sits in that array. GetRevertOrder and IsOfType look at combined items
 * through their master and child items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI;
using JetBrains.MelbeTra.Psi.GeneratedCode;
using JetBrains.TextControl;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;
using JetBrains.Application.DataContext;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  public static class LocalHistoryUtil
  {
    /// <summary>
    /// True when the extension without its dot ends in "proj", e.g. "csproj". The match is
    /// case-sensitive, so "CSPROJ" does not qualify.
    /// </summary>
    public static bool IsProjectFile(FileSystemPath path)
    {
      return path.ExtensionNoDot.EndsWith("proj");
    }

    public static TItem[] GetHistoryBefore<TItem>(
      TItem item, Func<TItem, TItem, bool> equalityComparer,
      ILocalHistoryManager historyManager, out int currentItemIndex) where TItem : class, ILocalHistoryItem
    {
      var fullHistory = GetFullHistoryForProjectFile(item, historyManager, equalityComparer);

      // Example: with matches stamped 12:00, 11:00 and 10:00, the array keeps that order and an
      // item stamped 11:00 gets index 1, so older entries sit at higher indexes. Throws if no
      // entry has the item's id, e.g. when the comparer rejects the item itself.
      currentItemIndex = -1;
      for (var i = 0; i < fullHistory.Length; i++)
      {
        if (fullHistory[i].ItemId == item.ItemId)
        {
          currentItemIndex = i;
          break;
        }
      }
      if (currentItemIndex == -1)
        throw new InvalidOperationException($"Item with id {item.ItemId} was not found");

      return fullHistory;
    }

    public static bool IsGeneratedFile(IProjectFile projectFile)
    {
      if (!projectFile.IsValid())
        return false;

      return projectFile.IsGeneratedFile();
    }

    /// <summary>
    /// Top-level matches go straight into the result, and combined items are expanded
    /// breadth-first. A matching child is added, while a non-matching combined child is expanded in
    /// turn. Items that neither match nor are combined are dropped. The result is sorted by
    /// TimeStamp, newest first.
    /// </summary>
    private static TItem[] GetFullHistoryForProjectFile<TItem>(TItem item, ILocalHistoryManager historyManager, Func<TItem, TItem, bool> equalityFunc) where TItem : class, ILocalHistoryItem
    {
      var list = new List<ILocalHistoryItem>();
      var result = new List<TItem>();

      // local equality comparer might not match the equality comparer used to find the item we are looking for  e.g. find file equals 
      // which only matches on paths. Content changes to the item would mean the item does not match exactly, in this case we still
      // need to locate the master item that the combined items further down the list are members of

      foreach (var historyItem in historyManager.History)
      {
        if (historyItem is TItem && equalityFunc(historyItem as TItem, item))
          result.Add(historyItem as TItem);
        else if (historyItem is CombinedLocalHistoryItem)
          list.Add(historyItem);
      }

      while (list.Count > 0)
      {
        var localHistoryItem = list[0];
        list.RemoveAt(0);

        var combinedLocalHistoryItem = localHistoryItem as TItem;
        if (combinedLocalHistoryItem != null &&
          equalityFunc(combinedLocalHistoryItem, item))
          result.Add(combinedLocalHistoryItem);
        else
        {
          var combinedItem = localHistoryItem as CombinedLocalHistoryItem;
          if (combinedItem != null)
            list.AddRange(combinedItem.ChildItems);
        }
      }

      result.Sort((x, y) => y.TimeStamp.CompareTo(x.TimeStamp));
      return result.ToArray();
    }

    public static TItem[] GetHistoryAfter<TItem>(
      TItem item, Func<TItem, TItem, bool> equalityComparer,
      ILocalHistoryManager historyManager, out int currentItemIndex) where TItem : class, ILocalHistoryItem
    {
      var fullHistory = GetFullHistoryForProjectFile(item, historyManager, equalityComparer);

      // Computes the same array and index as GetHistoryBefore.
      currentItemIndex = -1;
      for (var i = 0; i < fullHistory.Length; i++)
      {
        if (fullHistory[i].ItemId == item.ItemId)
        {
          currentItemIndex = i;
          break;
        }
      }
      if (currentItemIndex == -1)
        throw new InvalidOperationException(String.Format("Item with id {0} was not found", item.ItemId));

      return fullHistory;
    }

    /// <summary>
    /// Writes hour, minute, second, day, month and year in that order, and UnmarshalDateTime must
    /// read them back in the same order. Fractional seconds and Kind are not stored, so
    /// 14:05:09.750 comes back as 14:05:09 with Kind Unspecified.
    /// </summary>
    public static void MarshalDateTime(UnsafeWriter w, DateTime dt)
    {
      w.Write(dt.Hour);
      w.Write(dt.Minute);
      w.Write(dt.Second);
      w.Write(dt.Day);
      w.Write(dt.Month);
      w.Write(dt.Year);
    }

    public static DateTime UnmarshalDateTime(UnsafeReader r)
    {
      var hour = r.ReadInt32();
      var minute = r.ReadInt32();
      var second = r.ReadInt32();
      var day = r.ReadInt32();
      var month = r.ReadInt32();
      var year = r.ReadInt32();
      return new DateTime(year, month, day, hour, minute, second);
    }

    /// <summary>
    /// Sorts by RevertOrder ascending, then newest first. For example, two items with RevertOrder 4
    /// stamped 10:00 and 11:00 come out as 11:00, then 10:00.
    /// </summary>
    private class RevertOrderComparer : IComparer
    {
      public int Compare(object x, object y)
      {
        var item1 = (ILocalHistoryItem) x;
        var item2 = (ILocalHistoryItem) y;

        // lower values are reverted first
        var revertOrderComparison = item1.RevertOrder.CompareTo(item2.RevertOrder);
        if (revertOrderComparison != 0)
          return revertOrderComparison;

        // more recent items are reverted first
        return item2.TimeStamp.CompareTo(item1.TimeStamp);
      }
    }

    public static ILocalHistoryItem[] GetRevertOrder(ILocalHistoryItem[] items)
    {
      // Sorts a copy, leaving the caller's array in its original order.
      var revertOrder = items.ToArray();
      Array.Sort(revertOrder, new RevertOrderComparer());
      return revertOrder;
    }

    /// <summary>
    /// A combined item counts as T only when its master and all its children do, checked
    /// recursively. With no children, only the master decides.
    /// </summary>
    public static bool IsOfType<T>(this ILocalHistoryItem item) where T : class, ILocalHistoryItem
    {
      if (item is T)
        return true;

      var combinedItem = item as CombinedLocalHistoryItem;
      return combinedItem != null && combinedItem.MasterItem.IsOfType<T>() && combinedItem.ChildItems.All(IsOfType<T>);
    }

    public static string RevertDisplayName(ILocalHistoryItem item)
    {
      return "Reverted '" + item.DisplayName.Text + "'";
    }

    public static void NavigateToFile(FileSystemPath path, ISolution solution, IShellLocks locks, JetBrains.IDE.IEditorManager editorManager)
    {
      // The lookup and the opening are queued, so this returns before the file opens. A path with
      // no project file does nothing.
      locks.QueueReadLock("Navigating", () =>
      {
        var projectFile = solution.FindProjectItemsByLocation(path).OfType<IProjectFile>().FirstOrDefault();
        if (projectFile == null)
          return;

        editorManager.OpenProjectFile(projectFile, OpenFileOptions.DefaultActivate);
      });
    }
  }
}
