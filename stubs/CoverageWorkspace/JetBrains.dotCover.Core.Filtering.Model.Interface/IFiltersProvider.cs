// Stand-in for the coverage tool's provider of the filters that a coverage run follows.
using JetBrains.dotCover.Workspace.Contract.Filtering;

namespace JetBrains.dotCover.Core.Filtering.Model.Interface
{
  public interface IFiltersProvider
  {
    CoverageFilterSet GetCoverageFilters();

    AttributeFilterSet GetAttributeFilters();
  }
}
