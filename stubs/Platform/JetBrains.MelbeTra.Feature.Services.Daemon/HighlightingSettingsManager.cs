// Stand-in for the language engine's manager of the inspections' severities (an engine, not rebuilt): the inspections
// it knows, and each one's severity as the settings set it, else its default; the titles of their groups and the
// languages each is implemented for, which the engine registers.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  public class HighlightingSettingsManager
  {
    private readonly Dictionary<string, ConfigurableSeverityItem> myItems;

    public HighlightingSettingsManager(IEnumerable<ConfigurableSeverityItem> items)
    {
      myItems = items.ToDictionary(item => item.Id);
    }

    /// <summary>The inspection of the id; null when none has it.</summary>
    private readonly Dictionary<string, string> myGroupTitles = new Dictionary<string, string>();
    private readonly Dictionary<string, List<PsiLanguageType>> myImplementations = new Dictionary<string, List<PsiLanguageType>>();

    /// <summary>What the engine does for each group of inspections: its title.</summary>
    public void RegisterGroup(string groupId, string title) => myGroupTitles[groupId] = title;

    /// <summary>What the engine does for each language an inspection (or a group of fixed ones) is implemented for.</summary>
    public void RegisterImplementation(string id, PsiLanguageType language)
    {
      if (!myImplementations.TryGetValue(id, out var languages))
        myImplementations[id] = languages = new List<PsiLanguageType>();
      languages.Add(language);
    }

    /// <summary>The group's title; its id for a group not registered.</summary>
    public string GetGroupTitleByGroupId(string groupId) => groupId != null && myGroupTitles.TryGetValue(groupId, out var title) ? title : groupId;

    /// <summary>The languages the inspection (or the group of fixed ones) is implemented for.</summary>
    public IEnumerable<PsiLanguageType> GetInspectionImplementations(string id) =>
      id != null && myImplementations.TryGetValue(id, out var languages) ? languages : Enumerable.Empty<PsiLanguageType>();

    public ConfigurableSeverityItem TryGetSeverityItem(string severityId) =>
      myItems.TryGetValue(severityId, out var item) ? item : null;

    public Severity GetConfigurableSeverity(string severityId, IPsiSourceFile sourceFile, Lazy<IContextBoundSettingsStore> settings)
    {
      var values = settings.Value.EnumIndexedValues(HighlightingSettingsAccessor.InspectionSeverities);
      if (values.TryGetValue(severityId, out var severity))
        return (Severity) severity;
      return TryGetSeverityItem(severityId)?.DefaultSeverity ?? Severity.DO_NOT_SHOW;
    }
  }
}
