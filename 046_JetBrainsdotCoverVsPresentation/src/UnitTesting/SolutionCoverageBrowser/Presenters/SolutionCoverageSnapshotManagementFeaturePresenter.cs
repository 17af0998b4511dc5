/*
 * Loads coverage data into the solution's cumulative snapshot and drops it again, and publishes
 * itself in the data context for the workspace view actions. LoadData first asks for a snapshot
 * file, and DropData first asks for a yes or no confirmation. Each then runs a free-threaded task
 * with a progress indicator and blocks on the cumulative snapshot updater's async call. Any
 * failure is logged and turned into a message, which is shown through ShowErrorDialog once the
 * task call returns. The two dialog delegates must be assigned before these methods run, because
 * they are invoked without a null check.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.Progress;
using JetBrains.dotCover.Workspace.Contract.WorkspaceCore;
using JetBrains.Common.Util;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Core;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.UnitTesting;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters
{
  /// <summary>
  /// Registered only for workspaces that are not remote.
  /// </summary>
  [SnapshotPresentationComponentAttribute(SupportsRemoteWorkspaces = false)]
  internal class SolutionCoverageSnapshotManagementFeaturePresenter: SolutionCoverageSnapshotFeaturePresenterBase, ISolutionCoverageSnapshotManagementFeaturePresenter
  {
    private readonly ILogger myLogger;
    private readonly Lifetime myLifetime;
    private readonly ISnapshotDialogManager mySnapshotDialogManager;
    private readonly ICumulativeSnapshotUpdater myCumulativeSnapshotUpdater;
    private readonly IWorkspaceProgressTracker myProgressTracker;
    private readonly UITaskExecutor myUITaskExecutor;

    public SolutionCoverageSnapshotManagementFeaturePresenter(
      Lifetime lifetime,
      IWorkspaceContext workspaceContext,
      ISnapshotDialogManager snapshotDialogManager,
      ICumulativeSnapshotUpdater cumulativeSnapshotUpdater,
      IWorkspaceProgressTracker progressTracker,
      UITaskExecutor uiTaskExecutor)
      :base(workspaceContext)
    {
      myLogger = JetBrains.Util.Logging.Logger.GetLogger(GetType());
      myLifetime = lifetime;
      mySnapshotDialogManager = snapshotDialogManager;
      myCumulativeSnapshotUpdater = cumulativeSnapshotUpdater;
      myProgressTracker = progressTracker;
      myUITaskExecutor = uiTaskExecutor;
    }

    /// <summary>
    /// Called by DropData to confirm; true means go ahead.
    /// </summary>
    public Func<string, bool> ShowYesNoDialog { private get; set; }

    /// <summary>
    /// Receives the full failure text built by LoadData or DropData.
    /// </summary>
    public Action<string> ShowErrorDialog { private get; set; } 

    public void LoadData()
    {
      string sourceSnapshotFileName;
      // If the user cancels the file choice, nothing is loaded and no task starts.
      if (!mySnapshotDialogManager.SelectSourceSnapshotForOpening(out sourceSnapshotFileName))
      {
        return;
      }

      // Written inside the task and read after ExecuteTask returns; a null or empty value means
      // the operation succeeded.
      string errorMessage = null;
      
      myUITaskExecutor.FreeThreaded.ExecuteTask(
        "Loading coverage data", TaskCancelable.Yes, 
        progress =>
        {
          try
          {
            // The transient lifetime scopes the progress id to this one run and ends when the wait
            // finishes or throws.
            using (var transientLifetime = new TransientLifetime(myLifetime))
            {
              var progressId = myProgressTracker.CreateProgressId(transientLifetime, progress);
              // Passes a list with the single chosen file and nulls for the remaining two
              // arguments, then blocks the worker until the update finishes; failures come out of
              // Wait as an AggregateException.
              myCumulativeSnapshotUpdater.AddDataFromRawSnapshotsAsync(
                progressId,
                new List<string>{sourceSnapshotFileName},
                null,
                null
              ).Wait();
            }
          }
          catch (AggregateException ex)
          {
            // AggregateException is caught first so its inner exceptions go through the aggregated
            // logger; anything else is logged silently below.
            myLogger.LogAggregatedException(ex);
            errorMessage = ErrorsProcessingHelper.GetErrorMessageByException(ex);
          }
          catch (Exception ex)
          {
            myLogger.LogExceptionSilently(ex);
            errorMessage = ErrorsProcessingHelper.GetErrorMessageByException(ex);
          }
        });

      // Shown only after the task call returns, so the dialog is not raised from inside the task
      // body.
      if (!string.IsNullOrEmpty(errorMessage))
      {
        ShowErrorDialog($"Failed to load coverage data. {errorMessage}");
      }
    }

    public void DropData()
    {
      // Declining the confirmation leaves the data as it is and starts no task.
      if (!ShowYesNoDialog("Are you sure you want to drop coverage data?"))
      {
        return;
      }

      string errorMessage = null;
      
      myUITaskExecutor.FreeThreaded.ExecuteTask(
        "Dropping coverage data", TaskCancelable.No,
        progress =>
        {
          try
          {
            using (var transientLifetime = new TransientLifetime(myLifetime))
            {
              var progressId = myProgressTracker.CreateProgressId(transientLifetime, progress);
              // Blocks until the updater has cleared the cumulative data; errors are handled in
              // the same way as in LoadData.
              myCumulativeSnapshotUpdater.ClearAsync(progressId).Wait();
            }
          }
          catch (AggregateException ex)
          {
            myLogger.LogAggregatedException(ex);
            errorMessage = ErrorsProcessingHelper.GetErrorMessageByException(ex);
          }
          catch (Exception ex)
          {
            myLogger.LogExceptionSilently(ex);
            errorMessage = ErrorsProcessingHelper.GetErrorMessageByException(ex);
          }
        });
      
      if (!string.IsNullOrEmpty(errorMessage))
      {
        ShowErrorDialog($"Failed to drop coverage data. {errorMessage}");
      }
    }

    public IEnumerable<IDataRule> GetDataRules()
    {
      // Publishes this presenter under the constant that the load and drop actions read through
      // GetData.
      return DataRules.AddRule<ISolutionCoverageSnapshotManagementFeaturePresenter>("SnapshotManagementFeaturePresenter", SolutionCoverageWorkspaceDataConstants.SnapshotManagementFeaturePresenter, this);
    }
  }
}
