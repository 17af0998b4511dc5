// Stand-in for the product's element of a .NET type (a class, struct, interface), by its CLR name; attributes apply to it.
using JetBrains.Metadata.Reader.API;

namespace JetBrains.MelbeTra.Psi
{
  public interface ITypeElement : IClrDeclaredElement, IAttributesOwner
  {
    IClrTypeName GetClrName();
  }
}
