// Stand-in for the platform's shared empty list.
using System.Collections.Generic;

namespace JetBrains.Util
{
  /// <summary>
  /// Each field is a separate zero-length array.
  /// </summary>
  public static class EmptyList<T>
  {
    public static readonly IList<T> InstanceList = new T[0];

    public static readonly T[] Instance = new T[0];

    public static readonly IReadOnlyList<T> ReadOnly = new T[0];

    public static readonly IEnumerable<T> Enumerable = new T[0];

    public static readonly IReadOnlyCollection<T> Collection = new T[0];
  }
}
