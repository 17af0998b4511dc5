// Stand-in for the product's holder of a declared element that gives it again while it stands.
namespace JetBrains.MelbeTra.Psi
{
  public class DeclaredElementEnvoy<T> : IDeclaredElementEnvoy where T : class, IDeclaredElement
  {
    private readonly T myElement;

    /// <summary>The substitution, if any, is kept for reading only.</summary>
    public DeclaredElementEnvoy(T element, object substitution)
    {
      myElement = element;
      Substitution = substitution;
    }

    public DeclaredElementEnvoy(T element) : this(element, null)
    {
    }

    public object Substitution { get; }

    /// <summary>Null once the element is no longer valid.</summary>
    public T GetValidDeclaredElement() => myElement != null && myElement.IsValid() ? myElement : null;

    IDeclaredElement IDeclaredElementEnvoy.GetValidDeclaredElement() => GetValidDeclaredElement();
  }
}
