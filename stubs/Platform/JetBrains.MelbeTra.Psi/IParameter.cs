// Stand-in for the product's parameter of a function.
namespace JetBrains.MelbeTra.Psi
{
  public interface IParameter : IClrDeclaredElement
  {
  }
}
