/*
 * Persisted reporting settings: the export strategy reads InitialDirectory to seed the save dialog
 * and overwrites it with the folder of each chosen file.
 */
using System.Linq.Expressions;
using JetBrains.Application.Settings;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters
{
  [SettingsKey(typeof(WorkspaceViewSettings), "Reporting feature settings")]
  public class ReportingFeatureSettings
  {
    [SettingsEntry("", "InitialDirectory")]
    public readonly string InitialDirectory;
  }
}
