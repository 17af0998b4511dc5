// Stand-in for the platform's member of a type of a parts catalogue: its name, the types of its parameters, the type of
// its value (a field's or property's type, a method's result; void for a constructor), and its attributes.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JetBrains.Application.Parts
{
  public sealed class PartCatalogueTypeMember
  {
    private readonly MemberInfo myMember;

    public PartCatalogueTypeMember(MemberInfo member)
    {
      myMember = member;
    }

    public string Name => myMember.Name;

    public IList<PartCatalogueType> ParameterTypes =>
      (myMember is MethodBase method ? method.GetParameters().Select(parameter => parameter.ParameterType)
        : myMember is PropertyInfo property ? property.GetIndexParameters().Select(parameter => parameter.ParameterType)
        : Enumerable.Empty<System.Type>()).Select(type => new PartCatalogueType(type)).ToList();

    public PartCatalogueType ValueType => new PartCatalogueType(
      myMember is FieldInfo fieldInfo ? fieldInfo.FieldType
      : myMember is PropertyInfo property ? property.PropertyType
      : myMember is MethodInfo method ? method.ReturnType
      : typeof(void));

    public IEnumerable<PartCatalogueAttribute> GetAttributes() => myMember.GetCustomAttributesData().Select(data => new PartCatalogueAttribute(data));
  }
}
