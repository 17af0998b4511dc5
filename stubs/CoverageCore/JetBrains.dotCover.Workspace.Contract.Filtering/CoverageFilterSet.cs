// Stand-in for the coverage workspace's set of coverage filters of a launch, as remote contracts carry it: the
// filters that include and those that exclude.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.dotCover.Workspace.Contract.Filtering
{
  public class CoverageFilterSet
  {
    public CoverageFilterSet(IEnumerable<CoverageFilter> includeFilters, IEnumerable<CoverageFilter> excludeFilters)
    {
      IncludeFilters = includeFilters.ToArray();
      ExcludeFilters = excludeFilters.ToArray();
    }

    public IReadOnlyList<CoverageFilter> IncludeFilters { get; }
    public IReadOnlyList<CoverageFilter> ExcludeFilters { get; }
  }
}
