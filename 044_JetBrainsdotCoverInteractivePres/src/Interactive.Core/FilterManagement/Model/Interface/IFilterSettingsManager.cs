using System.Collections.Generic;
using JetBrains.dotCover.Workspace.Contract.Filtering;

namespace JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface
{
  /// <summary>
  /// Reads and writes the user's coverage filters and attribute filters of each scope that is available now.
  /// </summary>
  public interface IFilterSettingsManager
  {
    IEnumerable<FilterScope> GetAvailableScopes();

    /// <summary>False when the scope is not available.</summary>
    bool TryGetCoverageFiltersForScope(FilterScope scope, out CoverageFilterSet filters);

    /// <summary>False when the scope is not available.</summary>
    bool TryGetAttributeFiltersForScope(FilterScope scope, out AttributeFilterSet filters);

    void SetCoverageFiltersForScope(FilterScope scope, CoverageFilterSet filters);

    void SetAttributeFiltersForScope(FilterScope scope, AttributeFilterSet filters);
  }
}
