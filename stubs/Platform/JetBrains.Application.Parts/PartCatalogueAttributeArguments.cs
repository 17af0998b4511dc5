// Stand-in for the platform's arguments of an attribute in a parts catalogue, by name (that of the constructor's
// parameter or of the property set, in any case): a required one throws when the attribute has no such argument, an
// optional one is then undefined.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JetBrains.Application.Parts
{
  public sealed class PartCatalogueAttributeArguments
  {
    private readonly CustomAttributeData myData;
    private readonly bool myOptional;

    public PartCatalogueAttributeArguments(CustomAttributeData data, bool optional)
    {
      myData = data;
      myOptional = optional;
    }

    public PartCatalogueAttributeArgument this[string name]
    {
      get
      {
        var parameters = myData.Constructor.GetParameters();
        var arguments = myData.ConstructorArguments.Select((argument, i) => new KeyValuePair<string, CustomAttributeTypedArgument>(parameters[i].Name, argument))
          .Concat(myData.NamedArguments.Select(argument => new KeyValuePair<string, CustomAttributeTypedArgument>(argument.MemberName, argument.TypedValue)));
        foreach (var argument in arguments)
          if (string.Equals(argument.Key, name, StringComparison.OrdinalIgnoreCase))
            return new PartCatalogueAttributeArgument(argument.Value.Value, true);
        if (!myOptional)
          throw new KeyNotFoundException($"{myData.AttributeType.Name} has no argument {name}");
        return new PartCatalogueAttributeArgument(null, false);
      }
    }
  }
}
