// Stand-in for the product's operator of a .NET type.
namespace JetBrains.MelbeTra.Psi
{
  public interface IOperator : IFunction
  {
  }
}
