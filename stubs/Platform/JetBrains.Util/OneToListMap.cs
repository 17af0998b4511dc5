// Stand-in for the platform's one-to-many map: each key holds a list of values.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public class OneToListMap<TKey, TValue>
  {
    private readonly Dictionary<TKey, List<TValue>> myMap = new Dictionary<TKey, List<TValue>>();

    public void Add(TKey key, TValue value)
    {
      List<TValue> values;
      if (!myMap.TryGetValue(key, out values))
        myMap[key] = values = new List<TValue>();
      values.Add(value);
    }

    /// <summary>The values under the key, in the order added; empty when there are none.</summary>
    public IList<TValue> this[TKey key]
    {
      get
      {
        List<TValue> values;
        return myMap.TryGetValue(key, out values) ? values : (IList<TValue>) new TValue[0];
      }
    }
  }
}
