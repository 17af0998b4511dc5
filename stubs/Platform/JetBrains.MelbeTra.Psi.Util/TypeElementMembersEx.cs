// Stand-in for the product's members and direct super types of a type element (the code model is an engine, not
// rebuilt: those that its type elements give), and its members of one name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.MelbeTra.Psi.Util
{
  public static class TypeElementMembersEx
  {
    public static IList<ITypeMember> GetMembers(this ITypeElement type) =>
      (type as ITypeElementWithMembers)?.GetMembers() ?? new ITypeMember[0];

    public static IList<ITypeElement> GetSuperTypeElements(this ITypeElement type) =>
      (type as ITypeElementWithMembers)?.GetSuperTypeElements() ?? new ITypeElement[0];

    public static IEnumerable<ITypeMember> EnumerateMembers(this ITypeElement type, string name, bool caseSensitive) =>
      type.GetMembers().Where(member => string.Equals(member.ShortName, name,
        caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
  }
}
