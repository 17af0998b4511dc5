// Stand-in for the platform's holder of user data: values kept under typed keys.
using System;
using System.Collections.Generic;

namespace JetBrains.Util
{
  public class UserDataHolder
  {
    private readonly Dictionary<object, object> myData = new Dictionary<object, object>();

    /// <summary>The value under the key; when there is none, the factory makes it from the state, under the lock
    /// of the holder, so that it is made once.</summary>
    public void PutData<T>(Key<T> key, T value)
    {
      lock (myData)
        myData[key] = value;
    }

    /// <summary>The value under the key; the default when there is none.</summary>
    public T GetData<T>(Key<T> key)
    {
      lock (myData)
        return myData.TryGetValue(key, out var value) ? (T) value : default;
    }

    public T GetOrCreateDataUnderLock<T, TState>(Key<T> key, TState state, Func<TState, T> factory)
    {
      lock (myData)
      {
        if (myData.TryGetValue(key, out var value))
          return (T) value;
        var created = factory(state);
        myData[key] = created;
        return created;
      }
    }
  }
}
