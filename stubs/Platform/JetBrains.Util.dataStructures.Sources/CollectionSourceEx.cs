// Stand-in for the platform's conversions of sequences to collection sources.
using System.Collections.Generic;

namespace JetBrains.Util.dataStructures.Sources
{
  public static class CollectionSourceEx
  {
    /// <summary>The sequence as a source, enumerated when it is read.</summary>
    public static CollectionSource<T> AsEnumCollectionSource<T>(this IEnumerable<T> items) => new CollectionSource<T>(items);
  }
}
