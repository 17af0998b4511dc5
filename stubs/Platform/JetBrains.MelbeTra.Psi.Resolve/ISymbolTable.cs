// Stand-in for the product's table of the symbols that a scope (a type and its super types) declares, by name.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi.Resolve
{
  public interface ISymbolTable
  {
    IList<ISymbolInfo> GetSymbolInfos(string name);
  }
}
