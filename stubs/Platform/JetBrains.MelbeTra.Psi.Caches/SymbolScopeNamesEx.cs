// Stand-in for the language engine's short names of a symbols' scope and its elements of one name: those of the types
// that a scope of types gives (the stand-ins' scopes index no code).
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.MelbeTra.Psi.Caches
{
  public static class SymbolScopeNamesEx
  {
    public static IEnumerable<string> GetAllShortNames(this ISymbolScope scope) =>
      (scope as IEnumerable<ITypeElement>)?.Select(type => type.ShortName).Distinct() ?? Enumerable.Empty<string>();

    public static IList<IDeclaredElement> GetElementsByShortName(this ISymbolScope scope, string shortName) =>
      (scope as IEnumerable<ITypeElement>)?.Where(type => type.ShortName == shortName).Cast<IDeclaredElement>().ToList() ??
      new List<IDeclaredElement>();
  }
}
