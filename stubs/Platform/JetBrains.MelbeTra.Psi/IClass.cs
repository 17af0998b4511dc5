// Stand-in for the product's class type element: whether it is sealed.
namespace JetBrains.MelbeTra.Psi
{
  public interface IClass : ITypeElement
  {
    bool IsSealed { get; }
  }
}
