// Stand-in for the language engine's manager of the inspections' severities (an engine, not rebuilt): the inspections
// it knows, and each one's severity as the settings set it, else its default.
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
