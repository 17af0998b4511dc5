// Stand-in for the platform's argument of an attribute in a parts catalogue: its value, when it is defined.
using System;
using JetBrains.Util.dataStructures.Sources;

namespace JetBrains.Application.Parts
{
  public sealed class PartCatalogueAttributeArgument
  {
    private readonly object myValue;
    private readonly bool myIsDefined;

    public PartCatalogueAttributeArgument(object value, bool isDefined)
    {
      myValue = value;
      myIsDefined = isDefined;
    }

    /// <summary>Throws when the value is not a text.</summary>
    public StringSource GetStringValue() =>
      myValue as string ?? throw new InvalidOperationException($"The argument {myValue ?? "(none)"} is not a text");

    /// <summary>Null when the argument is not defined; throws when its value is not a boolean.</summary>
    public bool? GetBooleanValueIfDefined()
    {
      if (!myIsDefined)
        return null;
      return myValue is bool value ? value : throw new InvalidOperationException($"The argument {myValue ?? "(none)"} is not a boolean");
    }
  }
}
