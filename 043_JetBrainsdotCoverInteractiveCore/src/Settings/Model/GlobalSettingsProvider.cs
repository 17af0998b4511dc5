/*
 * A shell component that serves settings reads and writes from the application-wide layer of the
 * settings store, not from any narrower context.
 */
using System;
using System.Linq.Expressions;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;

namespace JetBrains.dotCover.Interactive.Core.Settings.Model
{
  [ShellComponent]
  internal class GlobalSettingsProvider : IGlobalSettingsProvider
  {
    private readonly ISettingsStore mySettingsStore;

    public GlobalSettingsProvider(ISettingsStore settingsStore)
    {
      mySettingsStore = settingsStore;
    }

    public TValue GetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry)
    {
      // Binds a fresh application-wide context on each call, and no bound context is kept in a
      // field between calls.
      return mySettingsStore.BindToContextTransient(ContextRange.ApplicationWide).GetValue(entry);
    }

    public void SetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry, TValue value)
    {
      mySettingsStore.BindToContextTransient(ContextRange.ApplicationWide).SetValue(entry, value);
    }
  }
}
