// Stand-in for the platform's settings helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace JetBrains.Application.Settings
{
  public static class SettingsExtension
  {
    /// <summary>The instance of the key TKey under the index, as the parent of indexed keys.</summary>
    public static ParentIndex ParentIndex<TKey>(object index) => new ParentIndex(typeof(TKey), index);

    /// <summary>Makes the indexed entry hold the dictionary: its values are written under their keys, other keys removed.</summary>
    public static void UpdateIndexedEntry<TKeyClass, TIndex, TValue>(this IContextBoundSettingsStore store,
      Expression<Func<TKeyClass, IIndexedEntry<TIndex, TValue>>> entry, IDictionary<TIndex, TValue> values)
    {
      var indexedEntry = store.Schema.GetIndexedEntry(entry);
      foreach (var index in store.EnumIndexedValues(indexedEntry).Keys.Where(index => !values.ContainsKey((TIndex) index)).ToList())
        store.RemoveIndexedValue(indexedEntry, index);
      foreach (var pair in values)
        store.SetIndexedValue(indexedEntry, pair.Key, pair.Value);
    }

    /// <summary>The keys under which the indexed entry holds values.</summary>
    public static IEnumerable<TIndex> EnumEntryIndices<TKeyClass, TIndex, TValue>(this IContextBoundSettingsStore store,
      Expression<Func<TKeyClass, IIndexedEntry<TIndex, TValue>>> entry) =>
      store.EnumIndexedValues(store.Schema.GetIndexedEntry(entry)).Keys.Cast<TIndex>().ToList();

    /// <summary>Makes the indexed entry hold just these values under their keys.</summary>
    public static void SetIndexedValues<TKeyClass, TIndex, TValue>(this IContextBoundSettingsStore store,
      Expression<Func<TKeyClass, IIndexedEntry<TIndex, TValue>>> entry, IEnumerable<JetBrains.Util.Pair<TIndex, TValue>> values)
    {
      var dictionary = new Dictionary<TIndex, TValue>();
      foreach (var pair in values)
        dictionary[pair.First] = pair.Second;
      store.UpdateIndexedEntry(entry, dictionary);
    }

    /// <summary>Whether the instance of the indexed key under its index in keyIndices is defined.</summary>
    public static bool IsIndexedKeyDefined<TKeyClass>(this IContextBoundSettingsStore store, IDictionary<SettingsKey, object> keyIndices)
    {
      var index = keyIndices.First(pair => pair.Key.SettingsKeyClassClrType == typeof(TKeyClass)).Value;
      return store.EnumIndexedKeys<object, TKeyClass>(keyIndices, SettingsOptimization.OptimizeDefault).Any(pair => Equals(pair.First, index));
    }

    public static void CreateIndexedKey<TKeyClass>(this IContextBoundSettingsStore store, IDictionary<SettingsKey, object> keyIndices) =>
      store.CreateIndexedKey(new SettingsIndexedKey(typeof(TKeyClass)), keyIndices);

    public static void SetKey<TKeyClass>(this IContextBoundSettingsStore store, TKeyClass value, SettingsOptimization optimization, IDictionary<SettingsKey, object> keyIndices) =>
      store.SetKey(new SettingsKey(typeof(TKeyClass)), value, keyIndices, optimization);
  }
}
