// Stand-in for the product's kinds of library symbols that a scope of symbols takes in.
namespace JetBrains.MelbeTra.Psi.Caches
{
  public enum LibrarySymbolScope
  {
    NONE,
    REFERENCED,
    FULL,
    BOTH
  }
}
