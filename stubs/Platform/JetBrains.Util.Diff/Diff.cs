// Stand-in for the platform's difference of two sequences (e.g. the lines of two texts): the runs, in order, of items
// that both have (a longest common subsequence) and of those that only one has or that one has in place of the other's.
using System;
using System.Collections.Generic;

namespace JetBrains.Util.Diff
{
  public static class Diff
  {
    public static IEnumerable<DiffFragment> Calc(int oldCount, int newCount, Func<int, int, bool> equals)
    {
      // Items the same at both ends are common; the longest common subsequence is found between them.
      var start = 0;
      while (start < oldCount && start < newCount && equals(start, start))
        start++;
      var oldEnd = oldCount;
      var newEnd = newCount;
      while (oldEnd > start && newEnd > start && equals(oldEnd - 1, newEnd - 1))
      {
        oldEnd--;
        newEnd--;
      }

      // common[i, j]: the length of the longest common subsequence of old[start + i ..] and new[start + j ..].
      var common = new int[oldEnd - start + 1, newEnd - start + 1];
      for (var i = oldEnd - start - 1; i >= 0; i--)
        for (var j = newEnd - start - 1; j >= 0; j--)
          common[i, j] = equals(start + i, start + j) ? common[i + 1, j + 1] + 1 : Math.Max(common[i + 1, j], common[i, j + 1]);

      // Walks the common items in order; each one is a one-line pair of ranges, and what lies between two is a change.
      var pairs = new List<KeyValuePair<int, int>>();
      for (var k = 0; k < start; k++)
        pairs.Add(new KeyValuePair<int, int>(k, k));
      for (int i = 0, j = 0; i < oldEnd - start && j < newEnd - start;)
      {
        if (equals(start + i, start + j))
        {
          pairs.Add(new KeyValuePair<int, int>(start + i, start + j));
          i++;
          j++;
        }
        else if (common[i + 1, j] >= common[i, j + 1])
          i++;
        else
          j++;
      }
      for (var k = 0; k < oldCount - oldEnd; k++)
        pairs.Add(new KeyValuePair<int, int>(oldEnd + k, newEnd + k));

      var fragments = new List<DiffFragment>();
      int oldAt = 0, newAt = 0;
      foreach (var pair in pairs)
      {
        AddChange(fragments, oldAt, pair.Key, newAt, pair.Value);
        if (fragments.Count > 0 && fragments[fragments.Count - 1].Type == DiffFragmentType.NotChanged)
        {
          var last = fragments[fragments.Count - 1];
          fragments[fragments.Count - 1] = new DiffFragment(DiffFragmentType.NotChanged,
            new TextRange(last.RangeOld.StartOffset, pair.Key + 1), new TextRange(last.RangeNew.StartOffset, pair.Value + 1));
        }
        else
          fragments.Add(new DiffFragment(DiffFragmentType.NotChanged, new TextRange(pair.Key, pair.Key + 1),
            new TextRange(pair.Value, pair.Value + 1)));
        oldAt = pair.Key + 1;
        newAt = pair.Value + 1;
      }
      AddChange(fragments, oldAt, oldCount, newAt, newCount);
      return fragments;
    }

    private static void AddChange(List<DiffFragment> fragments, int oldStart, int oldEnd, int newStart, int newEnd)
    {
      if (oldStart == oldEnd && newStart == newEnd)
        return;
      var type = oldStart == oldEnd ? DiffFragmentType.Inserted : newStart == newEnd ? DiffFragmentType.Deleted : DiffFragmentType.Modified;
      fragments.Add(new DiffFragment(type, new TextRange(oldStart, oldEnd), new TextRange(newStart, newEnd)));
    }
  }
}
