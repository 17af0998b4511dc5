// Stand-in for the platform's mark of an indexed settings key class: many instances of the key, each under its index
// (of the index type), below an instance of the parent key or at the root (parent typeof(Missing)).
using System;

namespace JetBrains.Platform.ClientServer.Settings
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SettingsIndexedKeyAttribute : Attribute
  {
    public SettingsIndexedKeyAttribute(Type parent, Type resourceType, string descriptionResourceName, Type indexType)
    {
      Parent = parent;
      DescriptionResourceType = resourceType;
      DescriptionResourceName = descriptionResourceName;
      IndexType = indexType;
    }

    public Type Parent { get; }
    public Type DescriptionResourceType { get; }
    public string DescriptionResourceName { get; }
    public Type IndexType { get; }
  }
}
