/*
 * Holds what every report presenter shares. The format metadata is fixed once in the constructor,
 * and four settable callbacks are filled in by the view and called by the export strategy.
 * Subclasses supply Build and their data rules.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters
{
  internal abstract class ReportBuilderPresenterBase : IReportBuilderPresenter
  {
    protected ReportBuilderPresenterBase(string trackingId, string presentableFormatName, string defaultExtension)
    {
      TrackingId = trackingId;
      PresentableFormatName = presentableFormatName;
      DefaultExtension = defaultExtension;
    }

    public string TrackingId { get; }

    public string PresentableFormatName { get; }
    
    public string DefaultExtension { get; }
    
    /// <summary>
    /// Returns the chosen path, or null when the user cancels; the strategy treats null as a
    /// request to do nothing.
    /// </summary>
    public ShowExportDialogHandler ShowExportDialog { get; set; }

    public Func<string, bool> ShowYesNoDialog { get; set; }

    public Action<string> ShowErrorDialog { get; set; }

    public Action<TaskCancelable, System.Action<IProgressIndicator>> ExecuteActionWithUIProgress { get; set; }

    public abstract void Build();
    
    public abstract IEnumerable<IDataRule> GetDataRules();
  }
}
