/*
 * Reads and writes the user's coverage filters and attribute filters in the application-wide
 * settings store, for the global scope only. Each coverage filter is stored as one indexed entry.
 * Its four masks, joined by '|', form the index, and whether the filter is enabled is the value.
 * Reading splits the index back into the masks. Getters return false for a scope that is not
 * offered, while setters throw for it. Each set replaces the whole entry with the filters given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Workspace.Contract.Filtering;

namespace JetBrains.dotCover.Interactive.Core.FilterManagement.Model
{
  /// <summary>
  /// Keeps the global filters in the application-wide settings. The shell has no solution of its own, so the global
  /// scope is the one available.
  /// </summary>
  [ShellComponent]
  public class FilterSettingsManager : IFilterSettingsManager
  {
    /// <summary>
    /// Joins the masks in the order module, namespace, class, function. For example, ("A", "*",
    /// "B", "*") becomes the index "A|*|B|*".
    /// </summary>
    private const char MaskSeparator = '|';
    private readonly IContextBoundSettingsStore mySettings;

    public FilterSettingsManager(ISettingsStore settingsStore)
    {
      // Bound to the application-wide context, so reads and writes use settings shared by all
      // solutions.
      mySettings = settingsStore.BindToContextTransient(ContextRange.ApplicationWide);
    }

    public IEnumerable<FilterScope> GetAvailableScopes()
    {
      // Solution is never offered here, so the Try methods return false for it and the Set methods
      // throw.
      return new[] {FilterScope.Global};
    }

    public bool TryGetCoverageFiltersForScope(FilterScope scope, out CoverageFilterSet filters)
    {
      // Both lists are read from the store on each call; nothing is cached between calls.
      filters = GetAvailableScopes().Contains(scope)
        ? new CoverageFilterSet(ReadCoverageFilters(s => s.IncludeFilters), ReadCoverageFilters(s => s.ExcludeFilters))
        : null;
      return filters != null;
    }

    public bool TryGetAttributeFiltersForScope(FilterScope scope, out AttributeFilterSet filters)
    {
      filters = GetAvailableScopes().Contains(scope)
        ? new AttributeFilterSet(Read(s => s.AttributeFilters).Select(pair => new AttributeFilter(pair.Key, pair.Value)))
        : null;
      return filters != null;
    }

    public void SetCoverageFiltersForScope(FilterScope scope, CoverageFilterSet filters)
    {
      CheckAvailable(scope);
      // Each list goes through Write, which replaces the entry. A filter left out of the set given
      // is therefore dropped from the settings.
      Write(s => s.IncludeFilters, filters.IncludeFilters.Select(filter => new KeyValuePair<string, bool>(GetIndex(filter), filter.IsEnabled)));
      Write(s => s.ExcludeFilters, filters.ExcludeFilters.Select(filter => new KeyValuePair<string, bool>(GetIndex(filter), filter.IsEnabled)));
    }

    public void SetAttributeFiltersForScope(FilterScope scope, AttributeFilterSet filters)
    {
      CheckAvailable(scope);
      Write(s => s.AttributeFilters, filters.ExcludeFilters.Select(filter => new KeyValuePair<string, bool>(filter.ClassMask, filter.IsEnabled)));
    }

    private void CheckAvailable(FilterScope scope)
    {
      if (!GetAvailableScopes().Contains(scope))
        throw new InvalidOperationException($"The filters of the {scope} scope are not available");
    }

    private static string GetIndex(CoverageFilter filter)
    {
      return string.Join(MaskSeparator.ToString(), filter.ModuleMask, filter.NamespaceMask, filter.ClassMask, filter.FunctionMask);
    }

    private IEnumerable<CoverageFilter> ReadCoverageFilters(Expression<Func<CoverageFiltersSettings, IIndexedEntry<string, bool>>> entry)
    {
      return Read(entry).Select(pair =>
      {
        var masks = pair.Key.Split(MaskSeparator);
        // The parts come back in the order GetIndex joined them; the stored bool becomes the
        // filter's enabled state.
        return new CoverageFilter(masks[0], masks[1], masks[2], masks[3], pair.Value);
      }).ToList();
    }

    private IEnumerable<KeyValuePair<string, bool>> Read(Expression<Func<CoverageFiltersSettings, IIndexedEntry<string, bool>>> entry)
    {
      return mySettings.EnumIndexedValues(mySettings.Schema.GetIndexedEntry(entry))
        .Select(pair => new KeyValuePair<string, bool>((string) pair.Key, (bool) pair.Value)).ToList();
    }

    /// <summary>The entry holds just these filters; of two filters with the same masks, the last stays.</summary>
    private void Write(Expression<Func<CoverageFiltersSettings, IIndexedEntry<string, bool>>> entry, IEnumerable<KeyValuePair<string, bool>> values)
    {
      var indexedValues = new Dictionary<string, bool>();
      foreach (var pair in values)
        indexedValues[pair.Key] = pair.Value;
      mySettings.UpdateIndexedEntry(entry, indexedValues);
    }
  }
}
