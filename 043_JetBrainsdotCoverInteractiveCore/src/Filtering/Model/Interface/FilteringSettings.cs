/*
 * Declares the coverage filtering settings key. Each property is a stored entry whose attribute
 * gives its default value and its description.
 */
using System.Reflection;
using JetBrains.Application.Settings;

namespace JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface
{
  /// <summary>
  /// The settings of the filters applied to coverage results; the runtime filters are kept under it.
  /// </summary>
  [SettingsKey(typeof(Missing), "Coverage filtering settings")]
  public class FilteringSettings
  {
    [SettingsEntry(true, "Exclude auto-properties from coverage results")]
    public bool HideAutoProperties { get; set; }

    [SettingsEntry(true, "Exclude system assemblies from the coverage of an application or a startup project")]
    public bool ExcludeSystemAssemblies { get; set; }

    [SettingsEntry(false, "Exclude assemblies that are not the solution's from the coverage of an application or a startup project")]
    public bool ExcludeNonSolutionAssemblies { get; set; }

    /// <summary>
    /// An indexed entry keyed by file mask text that holds a bool for each mask. Unlike the other
    /// entries, its attribute gives no default value.
    /// </summary>
    [SettingsIndexedEntry("Masks of the files excluded from coverage results")]
    public IIndexedEntry<string, bool> FileMasksToExclude { get; set; }
  }
}
