// Stand-in for the platform's dictionary whose changes can be followed: each entry put in or taken out is told, a
// replaced value as taken out and the new one put in.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.DataFlow
{
  public class DictionaryEvents<TKey, TValue> : Dictionary<TKey, TValue>, IDictionaryEvents<TKey, TValue>
  {
    /// <summary>The name is for reading only.</summary>
    public DictionaryEvents(string name)
    {
    }

    /// <summary>The name is for reading only.</summary>
    public DictionaryEvents(JetBrains.Lifetimes.Lifetime lifetime, string name)
    {
    }

    /// <summary>Each entry put in or taken out.</summary>
    public AddRemoveSignal<KeyValuePair<TKey, TValue>> AddRemove { get; } = new AddRemoveSignal<KeyValuePair<TKey, TValue>>();

    public new TValue this[TKey key]
    {
      get => base[key];
      set
      {
        Remove(key);
        base[key] = value;
        AddRemove.Fire(new AddRemoveEventArgs<KeyValuePair<TKey, TValue>>(new KeyValuePair<TKey, TValue>(key, value), true));
      }
    }

    public new void Add(TKey key, TValue value)
    {
      base.Add(key, value);
      AddRemove.Fire(new AddRemoveEventArgs<KeyValuePair<TKey, TValue>>(new KeyValuePair<TKey, TValue>(key, value), true));
    }

    public new bool Remove(TKey key)
    {
      if (!TryGetValue(key, out var value))
        return false;
      base.Remove(key);
      AddRemove.Fire(new AddRemoveEventArgs<KeyValuePair<TKey, TValue>>(new KeyValuePair<TKey, TValue>(key, value), false));
      return true;
    }

    /// <summary>Takes the entries out one by one.</summary>
    public new void Clear()
    {
      foreach (var key in Keys.ToList())
        Remove(key);
    }
  }
}
