// Stand-in for the platform's protocol map whose changes are told as added and removed entries, each with the cookie
// that the change was made with (none for changes from the other side).
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Rd.Impl;

namespace JetBrains.Platform.RdFramework.Reflection
{
  public class RdReflectDictionaryEvents<TKey, TValue> : RdMap<TKey, TValue>
  {
    private object myCookie;

    public RdReflectDictionaryEvents()
    {
      View(Lifetime.Eternal, (entryLifetime, key, value) =>
      {
        var entry = new KeyValuePair<TKey, TValue>(key, value);
        AddRemove.Fire(new AddRemoveEventArgs<KeyValuePair<TKey, TValue>>(entry, true, myCookie));
        entryLifetime.OnTermination(() => AddRemove.Fire(new AddRemoveEventArgs<KeyValuePair<TKey, TValue>>(entry, false, myCookie)));
      });
    }

    public AddRemoveSignal<KeyValuePair<TKey, TValue>> AddRemove { get; } = new AddRemoveSignal<KeyValuePair<TKey, TValue>>();

    /// <summary>Puts or removes the entry; the news of it carries the cookie.</summary>
    public void Modify(JetBrains.DataFlow.AddRemove action, KeyValuePair<TKey, TValue> entry, object cookie)
    {
      var outer = myCookie;
      myCookie = cookie;
      try
      {
        if (action == JetBrains.DataFlow.AddRemove.Add)
          this[entry.Key] = entry.Value;
        else
          Remove(entry.Key);
      }
      finally
      {
        myCookie = outer;
      }
    }
  }
}
