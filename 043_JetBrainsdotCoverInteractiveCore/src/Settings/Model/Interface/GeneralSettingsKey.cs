/*
 * Declares the general settings key. Each property is a stored entry whose attribute gives its
 * default value and its description.
 */
using System.Reflection;
using JetBrains.Application.Settings;
using JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface;

namespace JetBrains.dotCover.Interactive.Core.Settings.Model.Interface
{
  [SettingsKey(typeof(Missing), "General settings")]
  public class GeneralSettingsKey
  {
    /// <summary>
    /// Both internal entries, this one and EnableUpdatesTracking, default to false.
    /// </summary>
    [SettingsEntry(false, "Enable workspace host debug (Internal)")]
    public bool EnableWorkspaceHostDebugInternal { get; set; }

    [SettingsEntry(true, "Confirm closing unsaved snapshots")]
    public bool AskUserForSnapshotSave { get; set; }

    [SettingsEntry(true, "Auto map source files paths in snapshots")]
    public bool EnableSnapshotFilesMapping { get; set; }

    [SettingsEntry(true, "Use NGen images if supported")]
    public bool UseNGenImages { get; set; }

    [SettingsEntry(false, "Enable updates tracking (Internal)")]
    public bool EnableUpdatesTracking { get; set; }

    /// <summary>
    /// Defaults to covering all assemblies, and the other enum values name narrower predefined
    /// sets.
    /// </summary>
    [SettingsEntry(PredefinedFiltersType.AllAssemblies, "Predefined coverage filter")]
    public PredefinedFiltersType PredefinedFiltersType { get; set; }

    [SettingsEntry(true, "Use the coverage's unit test runners loaded before they are needed")]
    public bool UsePreloadedCoverageTaskRunners { get; set; }

    /// <summary>
    /// Shares its name with FilteringSettings.HideAutoProperties but sits under this key, so the
    /// two are stored as separate entries.
    /// </summary>
    [SettingsEntry(true, "Hide auto properties in coverage report")]
    public bool HideAutoProperties { get; set; }
  }
}
