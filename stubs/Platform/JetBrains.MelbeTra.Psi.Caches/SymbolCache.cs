// Stand-in for the product's cache of the symbols of the code model (an index, not rebuilt): here no code is indexed,
// so its scopes hold no namespace and no type.
using JetBrains.Metadata.Reader.API;

namespace JetBrains.MelbeTra.Psi.Caches
{
  public sealed class SymbolCache
  {
    public ISymbolScope GetSymbolScope(LibrarySymbolScope librarySymbolScope, bool caseSensitive) => new EmptyScope();

    public ISymbolScope GetSymbolScope(IPsiModule module) => new EmptyScope();

    private sealed class EmptyScope : ISymbolScope
    {
      public object GetNamespace(string qualifiedName) => null;
      public ITypeElement GetTypeElementByCLRName(IClrTypeName name) => null;
      public System.Collections.Generic.IEnumerable<IDeclaredElement> GetElementsByShortName(string shortName) => new IDeclaredElement[0];
    }
  }
}
