// Stand-in for the product's look-up of a scope's elements by a qualified name: the type of that CLR name, where the
// scope knows it.
using System.Collections.Generic;
using JetBrains.Metadata.Reader.Impl;

namespace JetBrains.MelbeTra.Psi.Caches
{
  public static class SymbolScopeQualifiedNameEx
  {
    public static IEnumerable<IClrDeclaredElement> GetElementsByQualifiedName(this ISymbolScope scope, string qualifiedName)
    {
      var type = scope.GetTypeElementByCLRName(new ClrTypeName(qualifiedName));
      return type == null ? new IClrDeclaredElement[0] : new IClrDeclaredElement[] {type};
    }

    /// <summary>The type of the CLR name written out; null where the scope knows none.</summary>
    public static ITypeElement GetTypeElementByCLRName(this ISymbolScope scope, string clrName) =>
      scope.GetTypeElementByCLRName(new ClrTypeName(clrName));
  }
}
