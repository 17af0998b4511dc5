// Stand-in for the product's element declared in .NET code.
namespace JetBrains.MelbeTra.Psi
{
  public interface IClrDeclaredElement : IDeclaredElement
  {
  }
}
