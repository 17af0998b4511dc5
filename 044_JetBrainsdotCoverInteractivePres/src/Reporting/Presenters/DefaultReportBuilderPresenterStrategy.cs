/*
 * Runs one report export from start to finish for any format presenter. It asks the user for a
 * target file, remembers that file's folder in settings, and runs the format's build delegate as a
 * cancellable UI progress task. It then offers to open the result or shows an error. The presenter
 * supplies the format details and four view callbacks, which must already be bound. The build
 * delegate receives the chosen path, a flag and a progress id tied to a lifetime that lasts only
 * for that build.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq.Expressions;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Common.Util;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.WorkspaceCore;
using JetBrains.Lifetimes;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters
{
  [SnapshotPresentationComponent]
  internal class DefaultReportBuilderPresenterStrategy
  {
    private readonly Lifetime myLifetime;
    private readonly IGlobalSettingsProvider mySettingsProvider;
    private readonly IWorkspacePresentableNameManager myWorkspacePresentableNameManager;
    private readonly IWorkspaceProgressTracker myProgressTracker;

    public DefaultReportBuilderPresenterStrategy(
      Lifetime lifetime,
      [NotNull] IGlobalSettingsProvider settingsProvider,
      [NotNull] IWorkspacePresentableNameManager workspacePresentableNameManager,
      [NotNull] IWorkspaceProgressTracker progressTracker)
    {
      myLifetime = lifetime;
      mySettingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
      myWorkspacePresentableNameManager = workspacePresentableNameManager ?? throw new ArgumentNullException(nameof(workspacePresentableNameManager));
      myProgressTracker = progressTracker ?? throw new ArgumentNullException(nameof(progressTracker));
    }

    public void PerformBuild(ReportBuilderPresenterBase presenter, Action<string, bool, ProgressId> buildAction)
    {
      // The reporting view's constructor sets all four callbacks; if it has not run, the export
      // fails here before any dialog is shown.
      if (presenter.ExecuteActionWithUIProgress == null
          || presenter.ShowExportDialog == null
          || presenter.ShowYesNoDialog == null
          || presenter.ShowErrorDialog == null)
      {
        throw new ApplicationException("Required view actions were not bound to the presenter");
      }

      string initialFileName = myWorkspacePresentableNameManager.GetPresentableName();
      string fileName = presenter.ShowExportDialog(presenter.PresentableFormatName, initialFileName, GetInitialExportDirectory(), presenter.DefaultExtension);
      // Null means the user dismissed the save dialog, so nothing is built and no message appears.
      if (fileName == null)
      {
        return;
      }

      string outputDirectory = Path.GetDirectoryName(fileName);
      if (outputDirectory == null)
      {
        throw new ApplicationException("Failed to obtain output directory");
      }

      // Saved before building, so a cancelled or failed export still remembers the folder. For
      // example, choosing C:\reports\a.html stores C:\reports as the next dialog's start folder.
      SetInitialExportDirectory(outputDirectory);

      // These are written inside the progress callback and read after it, so the checks below
      // assume the callback has finished when ExecuteActionWithUIProgress returns.
      bool canceled = false;
      Exception reportGenerationException = null;
      presenter.ExecuteActionWithUIProgress(
        TaskCancelable.Yes,
        progress =>
        {
          try
          {
            // The progress id is created on a child of the component's lifetime, and that child
            // ends as soon as the build returns or throws.
            using (TransientLifetime transientLifetime = new TransientLifetime(myLifetime))
            {
              // The environment-specific flag is always true for exports started here.
              buildAction(fileName, true, myProgressTracker.CreateProgressId(transientLifetime, progress));
            }
          }
          catch (OperationCanceledException)
          {
            // Cancellation is silent: no success or error dialog follows.
            canceled = true;
          }
          catch (Exception exc)
          {
            // Any other failure is logged and its message is shown to the user after the task
            // ends.
            reportGenerationException = exc;
            Logger.LogException(exc);
          }
        });

      if (canceled)
      {
        return;
      }

      if (reportGenerationException == null)
      {
        if (presenter.ShowYesNoDialog("Report has been successfully generated. Do you want to open it?"))
        {
          try
          {
            // Opening the report is best-effort; a failure is logged silently and reported with a
            // short error dialog.
            Process.Start(fileName);
          }
          catch (Exception exc)
          {
            Logger.LogExceptionSilently(exc);
            presenter.ShowErrorDialog("Failed to open report");
          }
        }
      }
      else
      {
        presenter.ShowErrorDialog("Failed to create report. " + reportGenerationException.Message);
      }
    }

    private string GetInitialExportDirectory()
    {
      return mySettingsProvider.GetValue((ReportingFeatureSettings s) => s.InitialDirectory);
    }

    private void SetInitialExportDirectory(string initialDirectory)
    {
      mySettingsProvider.SetValue((ReportingFeatureSettings s) => s.InitialDirectory, initialDirectory);
    }
  }
}
