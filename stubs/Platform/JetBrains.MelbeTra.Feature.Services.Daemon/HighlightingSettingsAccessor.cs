// Stand-in for the product's accessors of the code highlighting settings' entries.
using System;
using System.Linq.Expressions;

namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  public static class HighlightingSettingsAccessor
  {
    public static readonly Expression<Func<HighlightingSettings, SweaWarningsMode>> SweaWarningsMode = s => s.SweaWarningsMode;
    public static readonly Expression<Func<HighlightingSettings, AnalysisScope>> AnalysisEnabled = s => s.AnalysisEnabled;

    public static readonly JetBrains.Application.Settings.SettingsIndexedEntry InspectionSeverities =
      new JetBrains.Application.Settings.SettingsIndexedEntry(typeof(HighlightingSettings).GetField(nameof(HighlightingSettings.InspectionSeverities)));
  }
}
