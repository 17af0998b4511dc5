// Stand-in for the language engine's reference in code to a declared element (an engine, not rebuilt): the names it
// can refer by, the outcome of resolving it, and whether it still stands.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi.Resolve
{
  public interface IReference
  {
    IEnumerable<string> GetAllNames();

    ResolveErrorType CheckResolveResult();

    bool IsValid();
  }
}
