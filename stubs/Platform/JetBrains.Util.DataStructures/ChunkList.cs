// Stand-in for the platform's list kept in chunks (here one list; the chunk size is not used).
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.Util.DataStructures
{
  public class ChunkList<T> : IReadOnlyList<T>
  {
    private readonly List<T> myItems;

    /// <summary>The chunk size is 2 to the power given.</summary>
    public ChunkList(int chunkSizePower)
    {
      myItems = new List<T>();
    }

    public ChunkList(IEnumerable<T> items, int chunkSizePower)
    {
      myItems = new List<T>(items);
    }

    public int Count => myItems.Count;

    public T this[int index] => myItems[index];

    public void Add(T item) => myItems.Add(item);

    public IEnumerator<T> GetEnumerator() => myItems.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
