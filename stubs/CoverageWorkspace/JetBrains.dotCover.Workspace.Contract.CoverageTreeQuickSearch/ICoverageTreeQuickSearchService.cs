// Stand-in for the coverage workspace's quick search in the coverage tree: the nodes whose names match the filter.
using System.Threading.Tasks;

namespace JetBrains.dotCover.Workspace.Contract.CoverageTreeQuickSearch
{
  public interface ICoverageTreeQuickSearchService
  {
    Task<CoverageTreeQuickSearchResult> GetQuickSearchResultAsync(string filter);
  }
}
