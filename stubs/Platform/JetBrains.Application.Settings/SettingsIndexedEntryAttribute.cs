// Stand-in for the platform's mark of an indexed entry in a settings key class: a dictionary of values under their keys.
using System;

namespace JetBrains.Application.Settings
{
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public sealed class SettingsIndexedEntryAttribute : Attribute
  {
    public SettingsIndexedEntryAttribute(string description)
    {
      Description = description;
    }

    public string Description { get; }
  }
}
