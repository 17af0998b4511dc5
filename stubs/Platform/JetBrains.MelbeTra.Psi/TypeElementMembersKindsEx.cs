// Stand-in for the product's properties and methods of a type element (the code model is an engine, not rebuilt):
// those among the members its type element gives.
using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Psi.Util;

namespace JetBrains.MelbeTra.Psi
{
  public static class TypeElementMembersKindsEx
  {
    extension(ITypeElement type)
    {
      public IEnumerable<IProperty> Properties => type.GetMembers().OfType<IProperty>();

      public IEnumerable<IMethod> Methods => type.GetMembers().OfType<IMethod>();
    }
  }
}
