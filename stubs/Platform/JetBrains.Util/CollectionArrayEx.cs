// Stand-in for the platform's helper that copies a collection into an array.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public static class CollectionArrayEx
  {
    /// <summary>The items in a new array.</summary>
    public static T[] ToArray<T>(this ICollection<T> items)
    {
      var array = new T[items.Count];
      items.CopyTo(array, 0);
      return array;
    }
  }
}
