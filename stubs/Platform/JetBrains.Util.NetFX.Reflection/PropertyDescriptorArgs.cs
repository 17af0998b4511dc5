// Stand-in for the platform's arguments of a property descriptor shown in a property grid: the property's name, what
// is shown of it, its type's name and whether it is read-only.
namespace JetBrains.Util.NetFX.Reflection
{
  public class PropertyDescriptorArgs
  {
    public PropertyDescriptorArgs(string name, string displayName, string description, string category, string typeName, bool isReadOnly)
    {
      Name = name;
      DisplayName = displayName;
      Description = description;
      Category = category;
      TypeName = typeName;
      IsReadOnly = isReadOnly;
    }

    public string Name { get; }

    public string DisplayName { get; }

    public string Description { get; }

    public string Category { get; }

    public string TypeName { get; }

    public bool IsReadOnly { get; }
  }
}
