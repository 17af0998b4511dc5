// Stand-in for the platform's settings that an options page edits (the dialog that gives them is the host's): the
// settings of the store it is made over, or of a store of its own; a property bound to an entry.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using JetBrains.Application.Settings;
using JetBrains.Util;

namespace JetBrains.Application.UI.Options
{
  public class OptionsSettingsSmartContext : IContextBoundSettingsStoreLive
  {
    private readonly IContextBoundSettingsStore myStore;
    private readonly ISettingsStore mySettingsStore;

    public OptionsSettingsSmartContext() : this(new SettingsStore())
    {
    }

    public OptionsSettingsSmartContext(ISettingsStore store)
    {
      mySettingsStore = store;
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

    /// <summary>The instances of the indexed key, as with the default optimization.</summary>
    public IEnumerable<Pair<TIndex, TKeyClass>> EnumIndexedKeys<TIndex, TKeyClass>(IDictionary<SettingsKey, object> parentKeyIndices, ISettingsOptimization optimization) =>
      myStore.EnumIndexedKeys<TIndex, TKeyClass>(parentKeyIndices, SettingsOptimization.OptimizeDefault);

    public IDictionary<object, object> EnumIndexedValues(SettingsIndexedEntry entry) => myStore.EnumIndexedValues(entry);

    public void SetIndexedValue(SettingsIndexedEntry entry, object index, object value) => myStore.SetIndexedValue(entry, index, value);

    public void RemoveIndexedValue(SettingsIndexedEntry entry, object index) => myStore.RemoveIndexedValue(entry, index);

    /// <summary>A property of the entry's value; each value set on it is written to the entry while the lifetime
    /// lives.</summary>
    public JetBrains.DataFlow.IProperty<TValue> GetValueProperty<TKey, TValue>(JetBrains.Lifetimes.Lifetime lifetime, Expression<Func<TKey, TValue>> entry)
    {
      var property = new JetBrains.DataFlow.Property<TValue>(lifetime, "OptionsSettingsSmartContext.ValueProperty", GetValue(entry));
      property.Change.Advise(lifetime, value => SetValue(entry, value));
      return property;
    }

    /// <summary>A property of the entry's value that follows each value set, by the page or elsewhere, while the lifetime
    /// lives; each value set on it is written to the entry.</summary>
    public JetBrains.DataFlow.IProperty<TValue> GetValueProperty2<TKey, TValue>(JetBrains.Lifetimes.Lifetime lifetime, Expression<Func<TKey, TValue>> entry,
      ApartmentForNotifications apartment) =>
      mySettingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide).GetValueProperty2(lifetime, entry, apartment);

    /// <summary>The property takes the entry's value, and each value set on it is written to the entry, while the
    /// lifetime lives.</summary>
    public void SetBinding<TValue>(JetBrains.Lifetimes.Lifetime lifetime, SettingsScalarEntry entry, JetBrains.DataFlow.IProperty<TValue> property)
    {
      var key = entry.Member.DeclaringType;
      var parameter = Expression.Parameter(key, "key");
      var lambda = Expression.Lambda(typeof(Func<,>).MakeGenericType(key, typeof(TValue)), Expression.MakeMemberAccess(parameter, entry.Member), parameter);
      var get = typeof(OptionsSettingsSmartContext).GetMethod(nameof(GetValue)).MakeGenericMethod(key, typeof(TValue));
      var set = typeof(OptionsSettingsSmartContext).GetMethod(nameof(SetValue)).MakeGenericMethod(key, typeof(TValue));
      property.Value = (TValue) get.Invoke(this, new object[] {lambda});
      property.Change.Advise(lifetime, value => set.Invoke(this, new object[] {lambda, value}));
    }
  }
}
