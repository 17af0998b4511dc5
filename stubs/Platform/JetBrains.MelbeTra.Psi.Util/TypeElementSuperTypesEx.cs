// Stand-in for the product's direct super types of a type element, as types (those of its super type elements).
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.MelbeTra.Psi.Util
{
  public static class TypeElementSuperTypesEx
  {
    public static IEnumerable<IDeclaredType> GetSuperTypes(this ITypeElement type) =>
      type.GetSuperTypeElements().Select(TypeFactory.CreateType);
  }
}
