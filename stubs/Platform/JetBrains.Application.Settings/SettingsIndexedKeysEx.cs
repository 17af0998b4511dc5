// Stand-in for the platform's indices of an indexed settings key's instances, by the key's model: all of them, and
// whether the one of the indices given is there.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.Settings
{
  public static class SettingsIndexedKeysEx
  {
    public static IEnumerable<object> EnumIndexedKey(this IContextBoundSettingsStore store, SettingsIndexedKey key)
    {
      var method = typeof(IContextBoundSettingsStore).GetMethod(nameof(IContextBoundSettingsStore.EnumIndexedKeys))
        .MakeGenericMethod(typeof(object), key.SettingsKeyClassClrType);
      var pairs = (System.Collections.IEnumerable) method.Invoke(store, new object[] {null, SettingsOptimization.OptimizeDefault});
      return pairs.Cast<object>().Select(pair => pair.GetType().GetProperty("First").GetValue(pair)).ToList();
    }

    public static bool IsIndexedKeyDefined(this IContextBoundSettingsStore store, SettingsKey key, IDictionary<SettingsKey, object> keyIndices) =>
      key is SettingsIndexedKey indexed && keyIndices.TryGetValue(key, out var index) && store.EnumIndexedKey(indexed).Contains(index);
  }
}
