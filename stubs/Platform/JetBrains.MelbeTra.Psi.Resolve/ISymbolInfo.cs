// Stand-in for the product's symbol of a symbol table: the element declared under its name.
namespace JetBrains.MelbeTra.Psi.Resolve
{
  public interface ISymbolInfo
  {
    IDeclaredElement GetDeclaredElement();
  }
}
