// Stand-in for the product's attributes of an element, as the language engine (not rebuilt) read them: those of the
// compiled elements it made (CompiledTypeElements); none for other elements.
using System.Collections.Generic;
using JetBrains.Metadata.Reader.API;

namespace JetBrains.MelbeTra.Psi
{
  public static class AttributesOwnerEx
  {
    /// <summary>The flag (whether the base elements' are asked for too) is for reading only.</summary>
    public static IList<IAttributeInstance> GetAttributeInstances(this IAttributesOwner owner, bool inherit) =>
      (owner as CompiledTypeElements.Element)?.GetAttributeInstances(inherit) ?? new IAttributeInstance[0];

    public static bool HasAttributeInstance(this IAttributesOwner owner, IClrTypeName clrName, bool inherit) =>
      (owner as CompiledTypeElements.Element)?.HasAttributeInstance(clrName, inherit) ?? false;
  }
}
