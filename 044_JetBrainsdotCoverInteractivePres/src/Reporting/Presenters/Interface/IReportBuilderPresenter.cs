/*
 * Report builder presenter with a Build method and data rules; the export, yes/no and error
 * dialogs and a progress runner are passed in as write-only delegates. The export dialog handler
 * receives a format name, file name, directory and extension and returns a string.
 */
using System;
using JetBrains.Application.Progress;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface
{
  public delegate string ShowExportDialogHandler(string presentableFormatName, string initialFileName, string initialDirectory, string defaultExtension);

  public interface IReportBuilderPresenter : IDataRulesProvidingFeaturePresenter
  {
    void Build();

    ShowExportDialogHandler ShowExportDialog { set; }
    Func<string, bool> ShowYesNoDialog { set; }
    Action<string> ShowErrorDialog { set; }
    Action<TaskCancelable, Action<IProgressIndicator>> ExecuteActionWithUIProgress { set; }
  }
}
