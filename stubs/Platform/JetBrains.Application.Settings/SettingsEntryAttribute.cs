// Stand-in for the platform's mark of a setting in a settings key class, with the value it has until one is set.
using System;

namespace JetBrains.Application.Settings
{
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public sealed class SettingsEntryAttribute : Attribute
  {
    public SettingsEntryAttribute(object defaultValue, string description)
    {
      DefaultValue = defaultValue;
      Description = description;
    }

    public object DefaultValue { get; }
    public string Description { get; }
  }
}
