// Stand-in for the platform's helpers of indexed settings keys: the indices that name an instance of a key.
using System.Collections.Generic;

namespace JetBrains.Application.Settings
{
  public static class SettingsIndexedKeyUtil
  {
    public static IDictionary<SettingsKey, object> CreateKeyIndices<TKeyClass, TIndex>(ISettingsStore store, TIndex index) =>
      new Dictionary<SettingsKey, object> {{store.Schema.GetKey<TKeyClass>(), index}};
  }
}
