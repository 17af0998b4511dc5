/*
 * Lets the user merge several coverage snapshots into one file and then opens the result.
 * MergeSnapshotsAction only resolves MergeSnapshotsRoutine from the data context. The routine asks
 * for the sources and a target through dialogs, creates a fresh workspace, and runs the merger in
 * a cancelable free-threaded task. It then opens the merged file in that same workspace through
 * IOpenSnapshotRoutine. On success the workspace is handed to a tool window; on failure or
 * cancellation its lifetime is terminated.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Progress;
using JetBrains.Common.Util;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.SnapshotOperations;
using JetBrains.dotCover.Workspace.Contract.WorkspaceCore;
using JetBrains.Lifetimes;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions
{
  [Action("&Merge Coverage Snapshots...", IdeaShortcuts = new[] { "Control+Alt+K M", "Control+Alt+K Control+Alt+M" },
    VsShortcuts = new[] { "Control+Alt+K M", "Control+Alt+K Control+Alt+M" }, Id = 4200)]
  internal class MergeSnapshotsAction : InterceptableDotCoverAction, IInsertAfter<CoverageProviderActionGroup, OpenSnapshotAction>
  {
    // Returns true unconditionally, so the menu item is available whenever the action system asks,
    // whatever the context.
    protected override bool PerformUpdate(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    protected override void PerformExecute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<MergeSnapshotsRoutine>().MergeSnapshots();
    }
  }

  [ShellComponent]
  internal class MergeSnapshotsRoutine
  {
    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    private readonly ISnapshotDialogManager mySnapshotDialogManager;
    private readonly IWorkspaceFactory myWorkspaceFactory;
    private readonly UITaskExecutor myUiTaskExecutor;
    private readonly IOpenSnapshotRoutine myOpenSnapshotRoutine;
    private readonly IThreading myThreading;

    public MergeSnapshotsRoutine(
      Lifetime lifetime,
      [NotNull] ILogger logger,
      [NotNull] ISnapshotDialogManager snapshotDialogManager,
      [NotNull] IWorkspaceFactory workspaceFactory,
      [NotNull] UITaskExecutor uiTaskExecutor,
      [NotNull] IOpenSnapshotRoutine openSnapshotRoutine,
      [NotNull] IThreading threading)
    {
      myLifetime = lifetime;

      myLogger = logger ?? throw new ArgumentNullException(nameof(logger));
      mySnapshotDialogManager = snapshotDialogManager ?? throw new ArgumentNullException(nameof(snapshotDialogManager));
      myWorkspaceFactory = workspaceFactory ?? throw new ArgumentNullException(nameof(workspaceFactory));
      myUiTaskExecutor = uiTaskExecutor ?? throw new ArgumentNullException(nameof(uiTaskExecutor));
      myOpenSnapshotRoutine = openSnapshotRoutine ?? throw new ArgumentNullException(nameof(openSnapshotRoutine));
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));
    }

    public void MergeSnapshots()
    {
      myThreading.ExecuteOrQueueWhenNotGuarded(myLifetime, "MergeSnapshots", () =>
      {
        // Cancelling either dialog returns before any workspace is created, so there is nothing to
        // clean up at that point.
        if (!mySnapshotDialogManager.SelectSourceSnapshotsForMerging(out var sourceFileNames))
        { 
          return;
        }

        // The suggested name is the first source's file name without its extension plus "Merged";
        // e.g. sources "C:\s\Tests.x" and "C:\s\Other.x" suggest "TestsMerged".
        var suggestedDestinationFileName = $"{Path.GetFileNameWithoutExtension(sourceFileNames.First())}Merged";
        if (!mySnapshotDialogManager.SelectTargetSnapshotForMerging(suggestedDestinationFileName, out var targetFileName))
        {
          return;
        }

        // The task body reports back only through these captured locals, which are inspected once
        // ExecuteTask returns; mergedSnapshotOpened becomes true only after the merged file has
        // been opened.
        var mergedSnapshotOpened = false;
        var errorMessage = string.Empty;
        IWorkspace workspace = null;
        LifetimeDefinition workspaceLifetimeDefinition = null;

        myUiTaskExecutor.FreeThreaded.ExecuteTask("MergeSnapshots", TaskCancelable.Yes, progress =>
        {
          try
          {
            // Ten progress units in all: one for creating the workspace, six for the merge and
            // three for opening the result.
            progress.Start(10);

            progress.TaskName = "Initializing external storage";
            if (!myWorkspaceFactory.CreateWorkspace(EmptyList<object>.Instance, out workspaceLifetimeDefinition, out workspace))
              throw new ApplicationException("Failed to create an external storage for snapshot merge");

            progress.Advance(1);

            progress.TaskName = "Merging source snapshots";

            var merger = workspace.GetComponent<ISnapshotMerger>();
            var progressTracker = workspace.GetComponent<IWorkspaceProgressTracker>();

            // The transient lifetime bounds the progress id to the merge call and ends when the
            // using block exits, before the open step creates its own progress id.
            using (var transientLifetime = new TransientLifetime(myLifetime))
            {
              var progressId = progressTracker.CreateProgressId(transientLifetime, progress.CreateSubProgress(6));
              merger.Merge(sourceFileNames, targetFileName, MergeType.And,
                MetadataMappingMode.UseIndexInSnapshot, false, true, Path.GetTempPath(), 5, progressId);
            }

            progress.TaskName = "Processing merged snapshot";

            myOpenSnapshotRoutine.OpenSnapshotInWorkspace(targetFileName, false, null, workspace, progress.CreateSubProgress(3));

            mergedSnapshotOpened = true;
          }
          catch (OperationCanceledException) { }
          catch (Exception e)
          {
            // Cancellation is caught above and leaves errorMessage empty, so only real failures
            // are logged and shown; failures from OpenSnapshotInWorkspace already carry
            // user-facing text.
            myLogger.LogExceptionSilently(e);

            errorMessage = e.Message;
          }
        });

        if (!mergedSnapshotOpened)
        {
          // Any failure or cancellation discards the workspace, even one created before the merge
          // failed; the null check covers a failure before a definition was produced.
          workspaceLifetimeDefinition?.Terminate();

          if (!string.IsNullOrEmpty(errorMessage))
          {
            MessageBox.ShowError(errorMessage, "Failed to merge snapshots");
          }

          return;
        }

        // From here the tool window owns workspaceLifetimeDefinition and terminates it when the
        // window's lifetime ends.
        myOpenSnapshotRoutine.ShowWorkspaceToolWindow(workspace, workspaceLifetimeDefinition);

      });
    }
  }
}
