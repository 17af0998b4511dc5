// Stand-in for the platform's compact hash map (here the framework's dictionary).
using System.Collections.Generic;

namespace JetBrains.Util.DataStructures
{
  public sealed class CompactMap<TKey, TValue> : Dictionary<TKey, TValue>
  {
    public CompactMap(int capacity) : base(capacity)
    {
    }
  }
}
