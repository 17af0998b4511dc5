// Stand-in for the platform's description of a settings key class in the settings schema; two describe the same key
// when they are of the same class.
using System;

namespace JetBrains.Application.Settings
{
  public class SettingsKey
  {
    public SettingsKey(Type settingsKeyClass)
    {
      SettingsKeyClassClrType = settingsKeyClass;
    }

    public Type SettingsKeyClassClrType { get; }

    public override bool Equals(object obj) => obj is SettingsKey other && other.SettingsKeyClassClrType == SettingsKeyClassClrType;

    public override int GetHashCode() => SettingsKeyClassClrType.GetHashCode();
  }
}
