// Stand-in for the platform's helpers that gather items into chunked collections.
using System.Collections.Generic;

namespace JetBrains.Util.DataStructures
{
  public static class ChunkEx
  {
    public static ChunkList<T> ToChunkList<T>(this IEnumerable<T> items) => new ChunkList<T>(items, 4);

    public static ChunkArray<T> ToChunkArray<T>(this IEnumerable<T> items) => new ChunkArray<T>(items);
  }
}
