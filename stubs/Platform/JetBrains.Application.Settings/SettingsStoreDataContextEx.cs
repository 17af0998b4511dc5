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

    /// <summary>Reads the entry of the indexed key's instance under its index in keyIndices.</summary>
    public static TValue GetValue<TKey, TValue>(this ISettingsStore store, IDataContext context, Expression<Func<TKey, TValue>> entry,
      System.Collections.Generic.IDictionary<SettingsKey, object> keyIndices) =>
      store.BindToContextTransient(ContextRange.Smart(context)).GetValue(entry, keyIndices);

    public static void SetValue<TKey, TValue>(this ISettingsStore store, IDataContext context, Expression<Func<TKey, TValue>> entry, TValue value) =>
      store.BindToContextTransient(ContextRange.Smart(context)).SetValue(entry, value);

    /// <summary>Writes the entry of the indexed key's instance under its index in keyIndices (of a plain key without them).</summary>
    public static void SetValue<TKey, TValue>(this ISettingsStore store, IDataContext context, Expression<Func<TKey, TValue>> entry, TValue value,
      System.Collections.Generic.IDictionary<SettingsKey, object> keyIndices)
    {
      var bound = store.BindToContextTransient(ContextRange.Smart(context));
      if (keyIndices == null)
        bound.SetValue(entry, value);
      else
        bound.SetValue(entry, value, keyIndices);
    }

    /// <summary>The settings of the key, those never set with their defaults.</summary>
    public static TKey GetKey<TKey>(this ISettingsStore store, IDataContext context, ISettingsOptimization optimization) =>
      ((SettingsStore) store).GetPlainKey<TKey>();

    /// <summary>Takes the entry back to its default.</summary>
    public static void ResetValue<TKey, TValue>(this ISettingsStore store, IDataContext context, Expression<Func<TKey, TValue>> entry) =>
      ((SettingsStore) store).ResetValue(entry);

    /// <summary>The indices of the indexed key's instances.</summary>
    public static System.Collections.Generic.IEnumerable<object> EnumKeyIndices(this ISettingsStore store, IDataContext context, SettingsIndexedKey key,
      System.Collections.Generic.IDictionary<SettingsKey, object> parentKeyIndices) =>
      ((SettingsStore) store).EnumIndices(key.SettingsKeyClassClrType);
  }
}
