// Stand-in for the product's scope of the symbols of a solution's code (an index of the code model, not rebuilt).
using JetBrains.Metadata.Reader.API;

namespace JetBrains.MelbeTra.Psi.Caches
{
  public interface ISymbolScope
  {
    /// <summary>The namespace of the qualified name; null where the scope knows none.</summary>
    object GetNamespace(string qualifiedName);

    /// <summary>The type element of the CLR name; null where the scope knows none.</summary>
    ITypeElement GetTypeElementByCLRName(IClrTypeName name);

    /// <summary>The elements of the short name that the scope knows.</summary>
    System.Collections.Generic.IEnumerable<IDeclaredElement> GetElementsByShortName(string shortName);
  }
}
