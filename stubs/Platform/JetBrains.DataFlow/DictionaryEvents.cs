// Stand-in for the platform's dictionary whose changes can be followed.
using System.Collections.Generic;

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
  }
}
