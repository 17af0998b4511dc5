// Stand-in for the product's parameter of a function, and its type.
namespace JetBrains.MelbeTra.Psi
{
  public interface IParameter : IClrDeclaredElement
  {
    IType Type { get; }
  }
}
