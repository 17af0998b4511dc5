// Stand-in for the platform's dictionary that holds its keys weakly and its values strongly: an entry lives as long as its key.
using System.Runtime.CompilerServices;

namespace JetBrains.Util
{
  public class WeakToStrongDictionary<TKey, TValue> where TKey : class where TValue : class
  {
    private readonly ConditionalWeakTable<TKey, TValue> myTable = new ConditionalWeakTable<TKey, TValue>();

    public bool TryGetValue(TKey key, out TValue value) => myTable.TryGetValue(key, out value);

    public TValue this[TKey key]
    {
      set
      {
        myTable.Remove(key);
        myTable.Add(key, value);
      }
    }

    public bool Remove(TKey key) => myTable.Remove(key);
  }
}
