using System.Collections.Generic;

namespace zaldaNia.Support
{
  /// <summary>
  /// Picks items out of the collections the input modes and graph sources walk.
  /// </summary>
  public static class ReferenceHandleFilter
  {
    /// <summary>
    /// The first item of <paramref name="items"/>, or the type's default (null) when there is none.
    /// </summary>
    public static T GetFirst<T>(IEnumerable<T> items)
    {
      foreach (T item in items)
      {
        return item;
      }
      return default(T);
    }
  }
}
