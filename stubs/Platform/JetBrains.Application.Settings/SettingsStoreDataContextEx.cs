// Stand-in for the platform's reading and writing of a setting in a data context's layers; the stand-in's store keeps
// them in one.
using System;
using System.Linq.Expressions;
using JetBrains.Application.DataContext;

namespace JetBrains.Application.Settings
{
  public static class SettingsStoreDataContextEx
  {
    public static TValue GetValue<TKey, TValue>(this ISettingsStore store, IDataContext context, Expression<Func<TKey, TValue>> entry) =>
      store.BindToContextTransient(ContextRange.Smart(context)).GetValue(entry);

    /// <summary>The keys' indices are those of a plain key here.</summary>
    public static TValue GetValue<TKey, TValue>(this ISettingsStore store, IDataContext context, Expression<Func<TKey, TValue>> entry, object keyIndices) =>
      store.GetValue(context, entry);

    public static void SetValue<TKey, TValue>(this ISettingsStore store, IDataContext context, Expression<Func<TKey, TValue>> entry, TValue value) =>
      store.BindToContextTransient(ContextRange.Smart(context)).SetValue(entry, value);
  }
}
