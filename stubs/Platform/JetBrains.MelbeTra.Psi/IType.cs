// Stand-in for the product's type of the code model (of an expression, a value).
namespace JetBrains.MelbeTra.Psi
{
  public interface IType
  {
  }
}
