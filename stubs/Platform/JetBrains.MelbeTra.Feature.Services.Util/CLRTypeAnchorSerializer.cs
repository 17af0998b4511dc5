// Stand-in for the feature services' writer of a type's anchor as its CLR name, by which a scope looks the type up.
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.Feature.Services.Util
{
  public class CLRTypeAnchorSerializer
  {
    public string Serialize(TypeAnchor anchor, ISymbolScope scope) => anchor.ClrName;
  }
}
