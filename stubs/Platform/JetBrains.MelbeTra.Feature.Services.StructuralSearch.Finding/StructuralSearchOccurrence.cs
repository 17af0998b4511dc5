// Stand-in for the structural search engine's occurrence of a match found (the engine is not rebuilt): the value of a
// leaf of the search results' tree.
namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch.Finding
{
  public class StructuralSearchOccurrence
  {
    public StructuralSearchOccurrence()
    {
    }

    public StructuralSearchOccurrence(IStructuralMatchResult match)
    {
      Match = match;
    }

    public IStructuralMatchResult Match { get; }
  }
}
