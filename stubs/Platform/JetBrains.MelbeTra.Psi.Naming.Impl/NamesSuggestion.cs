// Stand-in for the language engine's suggestion of names for a new element (an engine, not rebuilt): the names, in the
// order suggested.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi.Naming.Impl
{
  public class NamesSuggestion
  {
    private readonly List<string> myRoots;

    public NamesSuggestion(IEnumerable<string> roots) => myRoots = new List<string>(roots);

    public IList<string> GetRoots() => myRoots;
  }
}
