// Stand-in for the product's element of a .NET struct.
namespace JetBrains.MelbeTra.Psi
{
  public interface IStruct : ITypeElement
  {
  }
}
