// Stand-in for the platform's shared empty dictionary (read-only).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JetBrains.Util
{
  /// <summary>
  /// Both are read-only empty dictionaries; adding throws.
  /// </summary>
  public static class EmptyDictionary<TKey, TValue>
  {
    public static readonly IDictionary<TKey, TValue> Instance = new ReadOnlyDictionary<TKey, TValue>(new Dictionary<TKey, TValue>());

    public static readonly IDictionary<TKey, TValue> InstanceDictionary = new ReadOnlyDictionary<TKey, TValue>(new Dictionary<TKey, TValue>());
  }
}
