// Stand-in for the product's settings of code highlighting: here whether the solution-wide analysis is on and shows warnings,
// and the severity set for each inspection.
using JetBrains.Application.Settings;

namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Code highlighting")]
  public class HighlightingSettings
  {
    [SettingsEntry(SweaWarningsMode.ErrorsOnly, "Whether the solution-wide analysis shows warnings besides errors")]
    public SweaWarningsMode SweaWarningsMode;

    [SettingsEntry(AnalysisScope.FILE, "Whether code is analysed file by file or solution-wide")]
    public AnalysisScope AnalysisEnabled;

    [SettingsIndexedEntry("The severity of each inspection, by the inspection's id")]
    public IIndexedEntry<string, Severity> InspectionSeverities;
  }
}
