/*
 * Declares the environment-level settings group for local history. Each public field is one stored
 * entry, and the first attribute argument is its default. Tracking starts disabled and history is
 * kept for a month. Textual, structure and external changes are all shown by default.
 */
using JetBrains.Application.Settings;
using static JetBrains.Application.Settings.WellKnownRootKeys;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  [SettingsKey(typeof(EnvironmentSettings), "Local History Settings")]
  public class LocalHistorySettingsKey
  {
    [SettingsEntry(false, "Local History Is Enabled")]
    public bool LocalHistoryIsEnabled;

    [SettingsEntry(LocalHistoryStorePeriod.Month, "How long should local history be stored")]
    public LocalHistoryStorePeriod LocalHistoryStorePeriod;
    
    [SettingsEntry(null, "Contextual Filter")]
    public FilterContext ContextualFilter;

    [SettingsEntry(false, "Filter by Context")]
    public bool FilterByContext;

    [SettingsEntry(true, "Show Textual Changes")]
    public bool ShowTextualChanges;

    [SettingsEntry(true, "Show Solution Structure Changes")]
    public bool ShowStructureChanges;

    [SettingsEntry(true, "Show External Changes")]
    public bool ShowExternalChanges;

    /// <summary>
    /// Default is 131072 (128 * 1024).
    /// </summary>
    [SettingsEntry(128 * 1024, "Maximal File Size")]
    public int MaxTrackedFileSize;

    [SettingsEntry("Navigate", "Default action")]
    public string DefaultAction;
  }
}
