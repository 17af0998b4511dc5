// Stand-in for the refactoring engine's result of a search of a refactoring's conflicts (the engine is not rebuilt).
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public class ConflictSearchResult
  {
    public ConflictSearchResult(IEnumerable<IConflict> conflicts)
    {
      Conflicts = conflicts;
    }

    public IEnumerable<IConflict> Conflicts { get; }
  }
}
