// Stand-in for the product's interface type element.
namespace JetBrains.MelbeTra.Psi
{
  public interface IInterface : ITypeElement
  {
  }
}
