// Stand-in for the structural search engine's memory of the recent searches (the engine is not rebuilt): the patterns
// searched, latest first, the scope's name and whether the last was a replace.
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.StructuralSearch
{
  [SolutionComponent]
  public class RecentSearchesManager
  {
    public List<IStructuralSearchPattern> RecentSearches { get; } = new List<IStructuralSearchPattern>();

    public string RecentSearchScopeName { get; set; }

    public bool ReplaceMode { get; set; }

    public void AddSearch(IStructuralSearchPattern pattern)
    {
      RecentSearches.Remove(pattern);
      RecentSearches.Insert(0, pattern);
    }
  }
}
