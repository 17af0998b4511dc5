// Stand-in for the product's pointer to a declared element: the element while it stands (the stand-ins' elements stand
// for good).
namespace JetBrains.MelbeTra.Psi
{
  public static class DeclaredElementPointerEx
  {
    public static IDeclaredElementPointer<T> CreateElementPointer<T>(this T element) where T : class, IDeclaredElement => new ElementPointer<T>(element);

    private sealed class ElementPointer<T> : IDeclaredElementPointer<T> where T : class, IDeclaredElement
    {
      private readonly T myElement;

      public ElementPointer(T element) => myElement = element;

      public T FindDeclaredElement() => myElement;
    }
  }
}
