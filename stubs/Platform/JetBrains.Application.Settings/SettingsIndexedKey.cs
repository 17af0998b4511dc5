// Stand-in for the platform's description of an indexed settings key class in the settings schema.
using System;

namespace JetBrains.Application.Settings
{
  public class SettingsIndexedKey : SettingsKey
  {
    public SettingsIndexedKey(Type settingsKeyClass) : base(settingsKeyClass)
    {
    }
  }
}
