// Stand-in for the commercial code editor's dictionary of an object's properties by key: a value read as a type, and a
// singleton made once under its key; null for a key that holds nothing.
using System;
using System.Collections.Generic;

namespace ActiproSoftware.Text.Utility
{
  public class PropertyDictionary : Dictionary<object, object>
  {
    /// <summary>The value under the key; null when there is none.</summary>
    public new object this[object key]
    {
      get => base.TryGetValue(key, out var value) ? value : null;
      set => base[key] = value;
    }

    public bool TryGetValue<T>(object key, out T value)
    {
      if (base.TryGetValue(key, out var found) && found is T typed)
      {
        value = typed;
        return true;
      }
      value = default;
      return false;
    }

    public T GetOrCreateSingleton<T>(object key, Func<T> create)
    {
      if (TryGetValue(key, out T value))
        return value;
      value = create();
      this[key] = value;
      return value;
    }
  }
}
