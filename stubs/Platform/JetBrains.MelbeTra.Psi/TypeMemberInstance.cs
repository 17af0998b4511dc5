// Stand-in for the product's member of a .NET type with the substitution of its type parameters.
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi
{
  public class TypeMemberInstance : DeclaredElementInstance<ITypeMember>
  {
    public TypeMemberInstance(ITypeMember member, ISubstitution substitution) : base(member, substitution)
    {
    }

    public ITypeMember Member => Element;
  }
}
