// Stand-in for the platform's type of a parts catalogue: its names, the types it derives from (its base class other
// than object, and its interfaces), its attributes, and its public members.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JetBrains.Application.Parts
{
  public sealed class PartCatalogueType
  {
    private readonly Type myType;

    public PartCatalogueType(Type type)
    {
      myType = type;
    }

    public string FullName => myType.FullName;

    public string AssemblyQualifiedName => myType.AssemblyQualifiedName;

    /// <summary>The runtime's type itself.</summary>
    public Type Bind() => myType;

    public IEnumerable<PartCatalogueType> BaseTypes =>
      (myType.BaseType == null || myType.BaseType == typeof(object) ? new Type[0] : new[] {myType.BaseType})
      .Concat(myType.GetInterfaces()).Select(type => new PartCatalogueType(type));

    public IEnumerable<PartCatalogueAttribute> GetAttributes() => myType.GetCustomAttributesData().Select(data => new PartCatalogueAttribute(data));

    /// <summary>The type's attributes of the attribute's class.</summary>
    public IEnumerable<PartCatalogueAttribute> GetPartAttributes(Type attributeType) =>
      myType.GetCustomAttributesData().Where(data => data.AttributeType == attributeType).Select(data => new PartCatalogueAttribute(data));

    /// <summary>The public members the type declares: constructors, fields, properties and methods (but accessors).</summary>
    public IEnumerable<PartCatalogueTypeMember> GetMembers() =>
      myType.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
        .Where(member => member is ConstructorInfo || member is FieldInfo || member is PropertyInfo || member is MethodInfo method && !method.IsSpecialName)
        .Select(member => new PartCatalogueTypeMember(member));

    public override string ToString() => AssemblyQualifiedName;
  }
}
