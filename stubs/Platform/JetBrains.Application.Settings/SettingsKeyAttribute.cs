// Stand-in for the platform's mark of a settings key class: its entries are settings stored under it.
using System;

namespace JetBrains.Application.Settings
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SettingsKeyAttribute : Attribute
  {
    public SettingsKeyAttribute(Type parent, string description)
    {
      Parent = parent;
      Description = description;
    }

    /// <summary>A key whose description is a localized resource: the resource class's property of that name. The
    /// description is not read here (Description stays null), since the resources follow the culture.</summary>
    public SettingsKeyAttribute(Type parent, Type resourceType, string resourceName)
    {
      Parent = parent;
    }

    public Type Parent { get; }
    public string Description { get; }
  }
}
