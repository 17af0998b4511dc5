// Stand-in for the product's type element that gives its members and its direct super types (the code model is an
// engine, not rebuilt: its type elements give theirs where they have any).
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi
{
  public interface ITypeElementWithMembers : ITypeElement
  {
    IList<ITypeMember> GetMembers();

    IList<ITypeElement> GetSuperTypeElements();
  }
}
