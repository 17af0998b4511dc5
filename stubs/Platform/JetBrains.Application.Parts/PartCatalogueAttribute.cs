// Stand-in for the platform's attribute in a parts catalogue: its type and its properties, those given to its
// constructor (by the constructor's parameters' names) and those set by name; a type given is the catalogue's type.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JetBrains.Application.Parts
{
  public sealed class PartCatalogueAttribute
  {
    private readonly CustomAttributeData myData;

    public PartCatalogueAttribute(CustomAttributeData data)
    {
      myData = data;
    }

    public PartCatalogueType Type => new PartCatalogueType(myData.AttributeType);

    public PartCatalogueAttributeArguments Arguments => new PartCatalogueAttributeArguments(myData, false);

    public PartCatalogueAttributeArguments ArgumentsOptional => new PartCatalogueAttributeArguments(myData, true);

    public IList<PartCatalogueAttributeProperty> GetProperties()
    {
      var parameters = myData.Constructor.GetParameters();
      return myData.ConstructorArguments.Select((argument, i) => new PartCatalogueAttributeProperty(parameters[i].Name, Value(argument)))
        .Concat(myData.NamedArguments.Select(argument => new PartCatalogueAttributeProperty(argument.MemberName, Value(argument.TypedValue))))
        .ToList();
    }

    private static object Value(CustomAttributeTypedArgument argument) =>
      argument.Value is System.Type type ? new PartCatalogueType(type) : argument.Value;
  }
}
