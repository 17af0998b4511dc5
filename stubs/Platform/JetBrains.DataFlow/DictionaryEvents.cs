// Stand-in for the platform's dictionary whose changes can be followed: each entry put in or taken out is told, a
// replaced value as taken out and the new one put in; every entry goes in and out through InternalAdd and
// InternalRemove, which a derived dictionary may override.
using System.Collections.Generic;
using System.Collections.Specialized;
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

    /// <summary>Each entry put in or taken out, as a collection's change.</summary>
    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public new TValue this[TKey key]
    {
      get => base[key];
      set
      {
        Remove(key);
        InternalAdd(new KeyValuePair<TKey, TValue>(key, value), null);
      }
    }

    public new void Add(TKey key, TValue value) => InternalAdd(new KeyValuePair<TKey, TValue>(key, value), null);

    public new bool Remove(TKey key)
    {
      if (!TryGetValue(key, out var value))
        return false;
      return InternalRemove(new KeyValuePair<TKey, TValue>(key, value), null);
    }

    /// <summary>Puts the entry in (throws when its key is there already) and tells of it; the cookie is for reading only.</summary>
    protected virtual bool InternalAdd(KeyValuePair<TKey, TValue> value, object cookie)
    {
      base.Add(value.Key, value.Value);
      Fire(value, true);
      return true;
    }

    /// <summary>Takes the entry of the key out and tells of it; false when the key isn't there.</summary>
    protected virtual bool InternalRemove(KeyValuePair<TKey, TValue> value, object cookie)
    {
      if (!base.Remove(value.Key))
        return false;
      Fire(value, false);
      return true;
    }

    private void Fire(KeyValuePair<TKey, TValue> value, bool isAdd)
    {
      AddRemove.Fire(new AddRemoveEventArgs<KeyValuePair<TKey, TValue>>(value, isAdd));
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(
        isAdd ? NotifyCollectionChangedAction.Add : NotifyCollectionChangedAction.Remove, new[] {value}));
    }

    /// <summary>Takes the entries out one by one.</summary>
    public new void Clear()
    {
      foreach (var key in Keys.ToList())
        Remove(key);
    }
  }
}
