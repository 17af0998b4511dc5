// Stand-in for the platform's settings store bound to a context: reads and writes the settings entry that a lambda over a settings key class names.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using JetBrains.Util;

namespace JetBrains.Application.Settings
{
  public interface IContextBoundSettingsStore
  {
    TValue GetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry);

    void SetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry, TValue value);

    SettingsSchema Schema { get; }

    /// <summary>The settings of the indexed key's instance under its index in keyIndices; those never set have their
    /// defaults.</summary>
    TKeyClass GetKey<TKeyClass>(SettingsOptimization optimization, IDictionary<SettingsKey, object> keyIndices);

    /// <summary>Writes the settings of the key's instance under its index, defining the instance when it isn't yet.</summary>
    void SetKey<TKeyClass>(SettingsKey key, TKeyClass value, IDictionary<SettingsKey, object> keyIndices, SettingsOptimization optimization);

    void CreateIndexedKey(SettingsIndexedKey key, IDictionary<SettingsKey, object> keyIndices);

    /// <summary>Deletes the key's instance under its index.</summary>
    void DeleteIndexedKey(SettingsIndexedKey key, IDictionary<SettingsKey, object> keyIndices);

    /// <summary>The instances of the indexed key class, with their indexes, in the order they were defined.</summary>
    IEnumerable<Pair<TIndex, TKeyClass>> EnumIndexedKeys<TIndex, TKeyClass>(IDictionary<SettingsKey, object> parentKeyIndices, SettingsOptimization optimization);

    /// <summary>The values of the indexed entry under their keys.</summary>
    IDictionary<object, object> EnumIndexedValues(SettingsIndexedEntry entry);

    void SetIndexedValue(SettingsIndexedEntry entry, object index, object value);

    void RemoveIndexedValue(SettingsIndexedEntry entry, object index);
  }
}
