// Stand-in for the coverage workspace's set of attribute filters of a launch, as remote contracts carry it: the
// filters that exclude by attribute.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.dotCover.Workspace.Contract.Filtering
{
  public class AttributeFilterSet
  {
    public AttributeFilterSet(IEnumerable<AttributeFilter> excludeFilters)
    {
      ExcludeFilters = excludeFilters.ToArray();
    }

    public IReadOnlyList<AttributeFilter> ExcludeFilters { get; }
  }
}
