// Stand-in for the product's member of a .NET type.
namespace JetBrains.MelbeTra.Psi
{
  public interface ITypeMember : IClrDeclaredElement
  {
  }
}
