// Stand-in for the platform's array helpers: sorting in place and binary search of a sorted array, by the items' own
// order, and read-only views of collections.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace JetBrains.Util
{
  public static class ArrayEx
  {
    /// <summary>Sorts the array in place (strings in ordinal order) and returns it.</summary>
    public static T[] Sort<T>(this T[] array)
    {
      Array.Sort(array, OrderOf<T>());
      return array;
    }

    public static BinarySearchResult BinarySearch<T>(this T[] array, T item) => new BinarySearchResult(Array.BinarySearch(array, item, OrderOf<T>()));

    public static IReadOnlyCollection<T> AsReadonlyCollection<T>(this T[] array) => array;

    /// <summary>The length items of the array from the start, not copied.</summary>
    public static ArraySegment<T> Slice<T>(this T[] array, int start, int length) => new ArraySegment<T>(array, start, length);

    /// <summary>True when the handle is set within the time.</summary>
    public static bool WaitOneWithTimeout(this WaitHandle handle, TimeSpan timeout) => handle.WaitOne(timeout);

    private static IComparer<T> OrderOf<T>() => typeof(T) == typeof(string) ? (IComparer<T>) StringComparer.Ordinal : System.Collections.Generic.Comparer<T>.Default;

  }
}
