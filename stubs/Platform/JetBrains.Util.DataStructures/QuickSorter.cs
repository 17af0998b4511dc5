// Stand-in for the platform's in-place sort of a chunked array.
using System;
using System.Collections.Generic;

namespace JetBrains.Util.DataStructures
{
  public static class QuickSorter
  {
    /// <summary>Sorts by the comparer, or by the items' own order when it is null; the progress is told the items done.</summary>
    public static void QuickSort<T>(ChunkArray<T> array, IComparer<T> comparer, Action<int> progress)
    {
      Array.Sort(array.Items, comparer ?? Comparer<T>.Default);
      progress?.Invoke(array.Count);
    }
  }
}
