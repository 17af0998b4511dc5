// Stand-in for the platform's helpers of the settings store: binding with options, and a live property of an entry
// that follows the values set.
using System;
using System.Linq.Expressions;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Settings
{
  public static class SettingsStoreBindEx
  {
    /// <summary>The store bound to the context, whose values can be followed while the lifetime lives; the stand-in's
    /// store has one layer for every context and takes no options.</summary>
    public static IContextBoundSettingsStoreLive BindToContextLive(this ISettingsStore store, Lifetime lifetime, ContextRange contextRange, BindToContextFlags flags) =>
      store.BindToContextLive(lifetime, contextRange);

    /// <summary>The store bound to the context; the stand-in's store takes no options.</summary>
    public static IContextBoundSettingsStore BindToContextTransient(this ISettingsStore store, ContextRange contextRange, BindToContextFlags flags) =>
      store.BindToContextTransient(contextRange);

    /// <summary>A property that has the entry's value and follows each value set, while the lifetime lives.</summary>
    public static IProperty<TValue> GetValueProperty<TKey, TValue>(this IContextBoundSettingsStoreLive store, Lifetime lifetime, Expression<Func<TKey, TValue>> entry) =>
      store.GetValueProperty2(lifetime, entry, ApartmentForNotifications.Mta());

    /// <summary>A property that has the scalar entry's value and follows each value set, while the lifetime lives; the
    /// stand-in's entries have no indices.</summary>
    public static IProperty<TValue> GetValueProperty<TValue>(this IContextBoundSettingsStoreLive store, Lifetime lifetime, SettingsScalarEntry<TValue> entry,
      System.Collections.Generic.IDictionary<SettingsKey, object> keyIndices) =>
      (IProperty<TValue>) typeof(IContextBoundSettingsStoreLive).GetMethod(nameof(IContextBoundSettingsStoreLive.GetValueProperty2))
        .MakeGenericMethod(entry.Lambda.Parameters[0].Type, typeof(TValue))
        .Invoke(store, new object[] {lifetime, entry.Lambda, ApartmentForNotifications.Mta()});
  }
}
