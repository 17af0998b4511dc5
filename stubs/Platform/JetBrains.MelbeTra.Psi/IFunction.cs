// Stand-in for the product's function of .NET code (a method, constructor or operator).
namespace JetBrains.MelbeTra.Psi
{
  public interface IFunction : ITypeMember
  {
    IType ReturnType { get; }
  }
}
