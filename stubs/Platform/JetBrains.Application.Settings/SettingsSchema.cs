// Stand-in for the platform's settings schema: the description of a settings key class, by its class.
using System;

namespace JetBrains.Application.Settings
{
  public class SettingsSchema
  {
    /// <summary>The indexed key of the class; throws when the class is not marked as an indexed settings key.</summary>
    public SettingsIndexedKey GetIndexedKey<TKeyClass>()
    {
      if (!typeof(TKeyClass).IsDefined(typeof(SettingsIndexedKeyAttribute), false))
        throw new ArgumentException(typeof(TKeyClass).FullName + " is not an indexed settings key");
      return new SettingsIndexedKey(typeof(TKeyClass));
    }
  }
}
