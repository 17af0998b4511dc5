// Stand-in for the product's local variable of a function.
namespace JetBrains.MelbeTra.Psi
{
  public interface ILocalVariable : IClrDeclaredElement
  {
  }
}
