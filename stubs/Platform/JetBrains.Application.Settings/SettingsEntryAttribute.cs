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

    /// <summary>The description is the resource of the given name in the resource class.</summary>
    public SettingsEntryAttribute(object defaultValue, Type resourceType, string descriptionResourceName)
    {
      DefaultValue = defaultValue;
      DescriptionResourceType = resourceType;
      DescriptionResourceName = descriptionResourceName;
    }

    public object DefaultValue { get; }
    public string Description { get; }
    public Type DescriptionResourceType { get; }
    public string DescriptionResourceName { get; }
  }
}
