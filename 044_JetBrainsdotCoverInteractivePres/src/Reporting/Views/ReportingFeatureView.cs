/*
 * Connects every registered report presenter to the UI when the component is created. Each
 * presenter gets a progress runner that executes the export as a free-threaded UI task titled
 * "Export coverage report", error and yes/no message boxes, and a save-file dialog. Until this
 * constructor has run, the export strategy refuses to build.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.Progress;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Views
{
  [SnapshotPresentationComponent]
  internal class ReportingFeatureView : IFeatureView
  {
    public ReportingFeatureView([NotNull] IEnumerable<IReportBuilderPresenter> presenters, [NotNull] UITaskExecutor uiTaskExecutor)
    {
      if (presenters == null)
      {
        throw new ArgumentNullException(nameof(presenters));
      }

      if (uiTaskExecutor == null)
      {
        throw new ArgumentNullException(nameof(uiTaskExecutor));
      }

      foreach (IReportBuilderPresenter presenter in presenters)
      {
        presenter.ExecuteActionWithUIProgress = (cancellable, task) => { uiTaskExecutor.FreeThreaded.ExecuteTask("Export coverage report", cancellable, task); };
        // Message boxes are shown with an empty caption.
        presenter.ShowErrorDialog = message => MessageBox.ShowError(message, "");
        presenter.ShowYesNoDialog = message => MessageBox.ShowYesNo(message, "");
        presenter.ShowExportDialog = ShowExportDialog;
      }
    }

    /// <summary>
    /// Returns the chosen full path, or null if the dialog closes without confirmation. For
    /// example, HTML with the extension .html gives the filter "HTML files (*.html)|*.html".
    /// Invalid file-name characters are removed from the suggested name first.
    /// </summary>
    private static string ShowExportDialog(string presentableFormatName, string initialFileName, string initialDirectory, string defaultExtension)
    {
      Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog
      {
        Title = "Export Coverage Snapshot to " + presentableFormatName,
        InitialDirectory = initialDirectory,
        CheckFileExists = false,
        FileName = FilenameCleaner.RemoveInvalidFileNameChars(initialFileName),
        Filter = string.Format("{0} files (*{1})|*{1}", presentableFormatName, defaultExtension),
      };

      // ShowDialog returns a nullable bool, so only an explicit true counts as confirmation.
      if (saveFileDialog.ShowDialog() == true)
      {
        return saveFileDialog.FileName;
      }

      return null;
    }
  }
}
