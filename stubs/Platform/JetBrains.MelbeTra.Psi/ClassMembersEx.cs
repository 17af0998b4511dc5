// Stand-in for the product's fields and accessibility of a class (the code model is an engine, not rebuilt): the fields
// among the members its type element gives, and the domain of a class that its engine doesn't tell: public.
using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Psi.Util;

namespace JetBrains.MelbeTra.Psi
{
  public static class ClassMembersEx
  {
    extension(IClass type)
    {
      public IEnumerable<IField> Fields => type.GetMembers().OfType<IField>();

      public AccessibilityDomain AccessibilityDomain => new AccessibilityDomain(AccessibilityDomain.AccessibilityDomainType.PUBLIC);
    }
  }
}
