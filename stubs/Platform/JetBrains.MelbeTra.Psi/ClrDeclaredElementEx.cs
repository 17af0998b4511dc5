// Stand-in for the product's type that holds a .NET element: a member's containing type; none for other elements.
namespace JetBrains.MelbeTra.Psi
{
  public static class ClrDeclaredElementEx
  {
    public static ITypeElement GetContainingType(this IClrDeclaredElement element) => (element as ITypeMember)?.ContainingType;
  }
}
