// Stand-in for the product's constructor of a .NET type.
namespace JetBrains.MelbeTra.Psi
{
  public interface IConstructor : IFunction
  {
  }
}
