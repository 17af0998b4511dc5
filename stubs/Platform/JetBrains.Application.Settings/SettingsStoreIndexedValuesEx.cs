// Stand-in for the platform's reading and writing of an indexed entry's values in the layers of a data context (which the
// function gives from the store's data contexts; the stand-in's store keeps them in one).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Application.DataContext;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.Settings
{
  public static class SettingsStoreIndexedValuesEx
  {
    private static IContextBoundSettingsStore Bind(ISettingsStore store, Func<Lifetime, DataContexts, IDataContext> context) =>
      store.BindToContextTransient(ContextRange.Smart(context(Lifetime.Eternal, store.DataContexts)));

    public static void SetIndexedValues<TKeyClass, TIndex, TValue>(this ISettingsStore store, Func<Lifetime, DataContexts, IDataContext> context,
      Expression<Func<TKeyClass, IIndexedEntry<TIndex, TValue>>> entry, IEnumerable<Pair<TIndex, TValue>> values) =>
      Bind(store, context).SetIndexedValues(entry, values);

    public static IEnumerable<TIndex> EnumEntryIndices<TKeyClass, TIndex, TValue>(this ISettingsStore store, Func<Lifetime, DataContexts, IDataContext> context,
      Expression<Func<TKeyClass, IIndexedEntry<TIndex, TValue>>> entry) =>
      Bind(store, context).EnumEntryIndices(entry);

    public static void RemoveIndexedValue<TKeyClass, TIndex, TValue>(this ISettingsStore store, Func<Lifetime, DataContexts, IDataContext> context,
      Expression<Func<TKeyClass, IIndexedEntry<TIndex, TValue>>> entry, TIndex index)
    {
      var bound = Bind(store, context);
      bound.RemoveIndexedValue(bound.Schema.GetIndexedEntry(entry), index);
    }

    public static void SetIndexedValue<TKeyClass, TIndex, TValue>(this ISettingsStore store, Func<Lifetime, DataContexts, IDataContext> context,
      Expression<Func<TKeyClass, IIndexedEntry<TIndex, TValue>>> entry, TIndex index, TValue value)
    {
      var bound = Bind(store, context);
      bound.SetIndexedValue(bound.Schema.GetIndexedEntry(entry), index, value);
    }

    /// <summary>The value under the index; the default of the value's type where there is none.</summary>
    public static TValue GetIndexedValue<TKeyClass, TIndex, TValue>(this ISettingsStore store, Func<Lifetime, DataContexts, IDataContext> context,
      Expression<Func<TKeyClass, IIndexedEntry<TIndex, TValue>>> entry, TIndex index)
    {
      var bound = Bind(store, context);
      return bound.EnumIndexedValues(bound.Schema.GetIndexedEntry(entry)).TryGetValue(index, out var value) ? (TValue) value : default(TValue);
    }
  }
}
