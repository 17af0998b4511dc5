// Stand-in for the product's scope of the symbols of a solution's code (an index of the code model, not rebuilt).
namespace JetBrains.MelbeTra.Psi.Caches
{
  public interface ISymbolScope
  {
  }
}
