// Stand-in for the product's type parameter of a generic .NET type or method.
namespace JetBrains.MelbeTra.Psi
{
  public interface ITypeParameter : IClrDeclaredElement
  {
  }
}
