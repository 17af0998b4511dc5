// Stand-in for the product's declared element of any kind with the substitution of its type parameters; two instances
// are equal when their elements and substitutions are.
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi
{
  public class DeclaredElementInstance : DeclaredElementInstance<IDeclaredElement>
  {
    public DeclaredElementInstance(IDeclaredElement element) : this(element, EmptySubstitution.INSTANCE)
    {
    }

    public DeclaredElementInstance(IDeclaredElement element, ISubstitution substitution)
      : base(element, substitution ?? EmptySubstitution.INSTANCE)
    {
    }

    public override bool Equals(object obj) =>
      obj is DeclaredElementInstance other && Equals(Element, other.Element) && Equals(Substitution, other.Substitution);

    public override int GetHashCode() => Element?.GetHashCode() ?? 0;
  }
}
