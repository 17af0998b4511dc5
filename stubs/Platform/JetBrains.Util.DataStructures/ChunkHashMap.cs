// Stand-in for the platform's hash map that keeps its entries in chunks (for large maps): a dictionary here.
using System.Collections.Generic;

namespace JetBrains.Util.DataStructures
{
  public class ChunkHashMap<TKey, TValue> : Dictionary<TKey, TValue>
  {
  }
}
