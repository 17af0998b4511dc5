using JetBrains.Application.Settings;
using JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface;

namespace JetBrains.dotCover.Interactive.Core.FilterManagement.Model
{
  /// <summary>
  /// The user's global coverage filters: each coverage filter under its masks (module, namespace, class, function,
  /// joined by '|'), each attribute filter under its attribute's class mask; the value is whether the filter is on.
  /// </summary>
  [SettingsKey(typeof(FilteringSettings), "Coverage filters")]
  public class CoverageFiltersSettings
  {
    [SettingsIndexedEntry("Filters of what is covered")]
    public IIndexedEntry<string, bool> IncludeFilters { get; set; }

    [SettingsIndexedEntry("Filters of what is not covered")]
    public IIndexedEntry<string, bool> ExcludeFilters { get; set; }

    [SettingsIndexedEntry("Attributes whose code is not covered")]
    public IIndexedEntry<string, bool> AttributeFilters { get; set; }
  }
}
