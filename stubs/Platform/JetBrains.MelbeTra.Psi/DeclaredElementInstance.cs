// Stand-in for the product's declared element with the substitution of its type parameters.
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi
{
  public class DeclaredElementInstance<T> where T : class, IDeclaredElement
  {
    public DeclaredElementInstance(T element, ISubstitution substitution)
    {
      Element = element;
      Substitution = substitution;
    }

    public T Element { get; }

    public ISubstitution Substitution { get; }
  }
}
