// Stand-in for the platform's settings that an options page edits (the dialog that gives them is the host's): the
// settings of the store it is made over, or of a store of its own.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using JetBrains.Application.Settings;
using JetBrains.Util;

namespace JetBrains.Application.UI.Options
{
  public class OptionsSettingsSmartContext : IContextBoundSettingsStore
  {
    private readonly IContextBoundSettingsStore myStore;

    public OptionsSettingsSmartContext() : this(new SettingsStore())
    {
    }

    public OptionsSettingsSmartContext(ISettingsStore store)
    {
      myStore = store.BindToContextTransient(ContextRange.ApplicationWide);
    }

    public TValue GetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry) => myStore.GetValue(entry);

    public void SetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry, TValue value) => myStore.SetValue(entry, value);

    public SettingsSchema Schema => myStore.Schema;

    public TKeyClass GetKey<TKeyClass>(SettingsOptimization optimization, IDictionary<SettingsKey, object> keyIndices) =>
      myStore.GetKey<TKeyClass>(optimization, keyIndices);

    public void SetKey<TKeyClass>(SettingsKey key, TKeyClass value, IDictionary<SettingsKey, object> keyIndices, SettingsOptimization optimization) =>
      myStore.SetKey(key, value, keyIndices, optimization);

    public void CreateIndexedKey(SettingsIndexedKey key, IDictionary<SettingsKey, object> keyIndices) => myStore.CreateIndexedKey(key, keyIndices);

    public void DeleteIndexedKey(SettingsIndexedKey key, IDictionary<SettingsKey, object> keyIndices) => myStore.DeleteIndexedKey(key, keyIndices);

    public IEnumerable<Pair<TIndex, TKeyClass>> EnumIndexedKeys<TIndex, TKeyClass>(IDictionary<SettingsKey, object> parentKeyIndices, SettingsOptimization optimization) =>
      myStore.EnumIndexedKeys<TIndex, TKeyClass>(parentKeyIndices, optimization);

    public IDictionary<object, object> EnumIndexedValues(SettingsIndexedEntry entry) => myStore.EnumIndexedValues(entry);

    public void SetIndexedValue(SettingsIndexedEntry entry, object index, object value) => myStore.SetIndexedValue(entry, index, value);

    public void RemoveIndexedValue(SettingsIndexedEntry entry, object index) => myStore.RemoveIndexedValue(entry, index);
  }
}
