// Stand-in for the product's method of a .NET type.
namespace JetBrains.MelbeTra.Psi
{
  public interface IMethod : IFunction
  {
  }
}
