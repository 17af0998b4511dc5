// Stand-in for the platform's mark of an indexed settings key class: many instances of the key, each under its index
// (of the index type), below an instance of the parent key or at the root (parent typeof(Missing)); its description
// is given, or is a resource of the resource class (not read here, since the resources follow the culture).
using System;

namespace JetBrains.Application.Settings
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SettingsIndexedKeyAttribute : Attribute
  {
    public SettingsIndexedKeyAttribute(Type parent, string description, Type indexType)
    {
      Parent = parent;
      Description = description;
      IndexType = indexType;
    }

    public SettingsIndexedKeyAttribute(Type parent, Type resourceType, string descriptionResourceName, Type indexType)
    {
      Parent = parent;
      DescriptionResourceType = resourceType;
      DescriptionResourceName = descriptionResourceName;
      IndexType = indexType;
    }

    public Type Parent { get; }
    public string Description { get; }
    public Type DescriptionResourceType { get; }
    public string DescriptionResourceName { get; }
    public Type IndexType { get; }
  }
}
