// Stand-in for the platform's following of the changes of a settings key: the action runs after each change of an entry
// of the key, while the lifetime lasts.
using System;
using System.Linq;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Settings
{
  public static class SettingsStoreAdviseChangeEx
  {
    public static void AdviseChange(this IContextBoundSettingsStoreLive store, Lifetime lifetime, SettingsKey key, Action action)
    {
      if (store is ISettingsStore settingsStore)
        settingsStore.Changed.Advise(lifetime, args =>
        {
          if (args.TypeWiseChanges.Any(change => change.KeyType == key.SettingsKeyClassClrType))
            action();
        });
    }
  }
}
