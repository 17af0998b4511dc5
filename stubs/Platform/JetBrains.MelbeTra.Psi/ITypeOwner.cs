// Stand-in for the product's element that has a type (a field, a property, an event, a parameter).
namespace JetBrains.MelbeTra.Psi
{
  public interface ITypeOwner : IDeclaredElement
  {
    IType Type { get; }
  }
}
