// Stand-in for the product's mark of a declared element of compiled code (read from an assembly, not from source).
namespace JetBrains.MelbeTra.Psi
{
  public interface ICompiledElement : IDeclaredElement
  {
  }
}
