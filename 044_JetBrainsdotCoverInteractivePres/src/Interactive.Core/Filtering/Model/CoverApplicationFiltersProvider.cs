/*
 * Supplies the filters for an application covered outside any solution. These are the global
 * coverage and attribute filters from the settings manager, or empty sets when the global scope is
 * not available.
 */
using System.Linq;
using JetBrains.Application;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Workspace.Contract.Filtering;

namespace JetBrains.dotCover.Interactive.Core.Filtering.Model
{
  /// <summary>
  /// An application covered outside any solution follows the user's global filters.
  /// </summary>
  [ShellComponent]
  public class CoverApplicationFiltersProvider : ICoverApplicationFiltersProvider
  {
    private readonly IFilterSettingsManager myFilterSettingsManager;

    public CoverApplicationFiltersProvider(IFilterSettingsManager filterSettingsManager)
    {
      myFilterSettingsManager = filterSettingsManager;
    }

    /// <summary>
    /// When the scope is missing, it returns sets with no include and no exclude filters rather
    /// than null, so the run is not filtered.
    /// </summary>
    public CoverageFilterSet GetCoverageFilters() =>
      myFilterSettingsManager.TryGetCoverageFiltersForScope(FilterScope.Global, out var filters)
        ? filters
        : new CoverageFilterSet(Enumerable.Empty<CoverageFilter>(), Enumerable.Empty<CoverageFilter>());

    public AttributeFilterSet GetAttributeFilters() =>
      myFilterSettingsManager.TryGetAttributeFiltersForScope(FilterScope.Global, out var filters)
        ? filters
        : new AttributeFilterSet(Enumerable.Empty<AttributeFilter>());
  }
}
