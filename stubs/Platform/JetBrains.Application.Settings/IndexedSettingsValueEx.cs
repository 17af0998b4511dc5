// Stand-in for the platform's reading and writing of one entry of an indexed settings key's instance, the instance
// given by its index in keyIndices: what it was set to, else its default.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace JetBrains.Application.Settings
{
  public static class IndexedSettingsValueEx
  {
    public static TValue GetValue<TKey, TValue>(this IContextBoundSettingsStore store, Expression<Func<TKey, TValue>> entry,
      IDictionary<SettingsKey, object> keyIndices)
    {
      return entry.Compile()(store.GetKey<TKey>(SettingsOptimization.OptimizeDefault, keyIndices));
    }

    public static void SetValue<TKey, TValue>(this IContextBoundSettingsStore store, Expression<Func<TKey, TValue>> entry, TValue value,
      IDictionary<SettingsKey, object> keyIndices)
    {
      var instance = store.GetKey<TKey>(SettingsOptimization.OptimizeDefault, keyIndices);
      var member = ((MemberExpression) entry.Body).Member;
      object boxed = instance;
      if (member is FieldInfo field)
        field.SetValue(boxed, value);
      else
        ((PropertyInfo) member).SetValue(boxed, value);
      store.SetKey(store.Schema.GetIndexedKey<TKey>(), (TKey) boxed, keyIndices, SettingsOptimization.OptimizeDefault);
    }
  }
}
