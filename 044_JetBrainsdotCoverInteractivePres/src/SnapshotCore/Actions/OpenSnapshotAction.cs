/*
 * Opens coverage snapshot files into workspaces and shows each one in a tool window.
 * OpenSnapshotAction only forwards to IOpenSnapshotRoutine. The parameterless OpenSnapshot asks
 * for a file and re-activates an already shown snapshot with the same location instead of loading
 * it twice. Otherwise the two-argument overload creates a workspace in a cancelable free-threaded
 * task, loads the file with OpenSnapshotInWorkspace, and hands the workspace to
 * ShowWorkspaceToolWindow. That method records the presentation in myOpenedSnapshots for later
 * duplicate checks, while load failures become ApplicationException messages that the caller shows
 * in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Progress;
using JetBrains.Application.UI.Windows;
using JetBrains.Common.Util;
using JetBrains.Common.Util.Snapshot;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;
using JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Actions;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Contract.SnapshotCore;
using JetBrains.dotCover.Workspace.Contract.WorkspaceCore;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Snapshot.Interface;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions
{
  [Action("OpenCoverageSnapshot", "&Open Coverage Snapshot...",
    IdeaShortcuts = new[] { "Control+Alt+K O", "Control+Alt+K Control+Alt+O" },
    VsShortcuts = new[] { "Control+Alt+K O", "Control+Alt+K Control+Alt+O" }, Id = 5163)]
  public class OpenSnapshotAction : InterceptableDotCoverAction, IInsertLast<CoverageProviderActionGroup>
  {
    // Returns true unconditionally, so opening a snapshot is available in any context.
    protected override bool PerformUpdate(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    protected override void PerformExecute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IOpenSnapshotRoutine>().OpenSnapshot();
    }
  }

  [ShellComponent]
  internal class OpenSnapshotRoutine : IOpenSnapshotRoutine
  {
    /// <summary>
    /// Title pattern for temporary snapshots, filled with myIndexedSnapshotsCounter.
    /// </summary>
    private const string IndexedSnapshotNameFormat = "Untitled-{0}";

    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    private readonly IWorkspaceFactory myWorkspaceFactory;
    private readonly IWorkspacePresentationFactory myWorkspacePresentationFactory;
    private readonly ISnapshotDialogManager mySnapshotDialogManager;
    private readonly IWorkspaceToolWindowManager myWorkspaceToolWindowManager;
    private readonly IThreading myThreading;
    private readonly UITaskExecutor myUiTaskExecutor;
    private readonly IOpenedSnapshotsHistory myOpenedSnapshotsHistory;
    private readonly ICoverageConfigurationsHistory myCoverageConfigurationsHistory;
    /// <summary>
    /// Presentations currently shown in tool windows; each entry is added under its window's
    /// lifetime and searched by OpenSnapshot to find a snapshot that is already open.
    /// </summary>
    private readonly IList<IWorkspacePresentation> myOpenedSnapshots = new List<IWorkspacePresentation>();
    /// <summary>
    /// Incremented once per temporary snapshot opened through this component, so titles run
    /// Untitled-0, Untitled-1 and so on; nothing resets it.
    /// </summary>
    private int myIndexedSnapshotsCounter;

    public OpenSnapshotRoutine(
      Lifetime lifetime, [NotNull] ILogger logger, [NotNull] ISnapshotDialogManager snapshotDialogManager,
      [NotNull] IWorkspaceFactory workspaceFactory, [NotNull] IWorkspacePresentationFactory workspacePresentationFactory,
      [NotNull] IWorkspaceToolWindowManager workspaceToolWindowManager, [NotNull] IThreading threading,
      [NotNull] UITaskExecutor uiTaskExecutor, [Optional] IOpenedSnapshotsHistory openedSnapshotsHistory,
      [Optional] ICoverageConfigurationsHistory coverageConfigurationsHistory)
    {
      myLifetime = lifetime;

      myLogger = logger ?? throw new ArgumentNullException(nameof(logger));
      mySnapshotDialogManager = snapshotDialogManager ?? throw new ArgumentNullException(nameof(snapshotDialogManager));
      myWorkspaceFactory = workspaceFactory ?? throw new ArgumentNullException(nameof(workspaceFactory));
      myWorkspacePresentationFactory = workspacePresentationFactory ?? throw new ArgumentNullException(nameof(workspacePresentationFactory));
      myWorkspaceToolWindowManager = workspaceToolWindowManager ?? throw new ArgumentNullException(nameof(workspaceToolWindowManager));
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));
      myUiTaskExecutor = uiTaskExecutor ?? throw new ArgumentNullException(nameof(uiTaskExecutor));
      // The two history services are optional and may be null; every use goes through the
      // null-conditional operator.
      myOpenedSnapshotsHistory = openedSnapshotsHistory;
      myCoverageConfigurationsHistory = coverageConfigurationsHistory;
    }

    public void OpenSnapshot()
    {
      myThreading.ExecuteOrQueueWhenNotGuarded(myLifetime, "OpenSnapshotRoutine.OpenSnapshot", () =>
      {
        // Cancelling the dialog returns without any side effect.
        if (!mySnapshotDialogManager.SelectSourceSnapshotForOpening(out var fileName))
        {
          return;
        }

        // Locations are compared with plain string equality against the file name exactly as the
        // dialog returns it, so a different spelling of the same path does not count as a
        // duplicate.
        var existingWorkspacePresentation = myOpenedSnapshots.FirstOrDefault(p => SnapshotLocationEquals(p, fileName));

        if (existingWorkspacePresentation != null)
        {
          // An already open snapshot is brought forward by firing its presenter's activation
          // request rather than being loaded again.
          var presenter = existingWorkspacePresentation.GetComponent<IWorkspacePresenter>();
          presenter.ActivationRequested.Fire();

          return;
        }

        OpenSnapshot(fileName, false);
      });
    }

    /// <summary>
    /// Callers may pass a relative path. Temporary snapshots get an indexed title and manual-save
    /// persistence, and a configuration, when given, is recorded in the configurations history.
    /// </summary>
    public void OpenSnapshot(string fileName, bool isTemporarySnapshot, ICoverageConfiguration configuration = null)
    {
      myThreading.ExecuteOrQueueWhenNotGuarded(myLifetime, "Open snapshot", () => {
        // Normalises the name to an interned absolute path against the current directory before
        // anything uses it, e.g. "snap.x" with current directory "C:\work" becomes
        // "C:\work\snap.x"; this reassigns the captured parameter.
        fileName = FileSystemPath.Parse(fileName, FileSystemPathInternStrategy.INTERN).ToAbsolutePath(FileSystemUtil.GetCurrentDirectory()).FullPath;

        var snapshotOpened = false;
        var errorMessage = string.Empty;
        LifetimeDefinition workspaceLifetimeDefinition = null;
        IWorkspace workspace = null;

        myUiTaskExecutor.FreeThreaded.ExecuteTask("Open snapshot", TaskCancelable.Yes, progress =>
        {
          try
          {
            // Ten progress units: one for creating the workspace and nine handed to
            // OpenSnapshotInWorkspace as a sub-progress.
            progress.Start(10);

            progress.TaskName = "Initializing external storage";
            if (!myWorkspaceFactory.CreateWorkspace(EmptyList<object>.Instance, out workspaceLifetimeDefinition, out workspace))
              throw new ApplicationException("Failed to create an external storage for the snapshot");

            progress.Advance(1);

            progress.TaskName = "Processing snapshot";

            OpenSnapshotInWorkspace(fileName, isTemporarySnapshot, configuration, workspace, progress.CreateSubProgress(9));

            snapshotOpened = true;
          }
          catch (OperationCanceledException) { }
          catch (Exception e)
          {
            // Cancellation is swallowed above with errorMessage left empty, so no message box
            // appears; other exceptions, already converted by OpenSnapshotInWorkspace, are logged
            // and their message is kept for the user.
            myLogger.LogExceptionSilently(e);

            errorMessage = e.Message;
          }
        });

        if (!snapshotOpened)
        {
          // Terminating the definition disposes the half-built workspace; it is null when the
          // failure came before CreateWorkspace produced one.
          workspaceLifetimeDefinition?.Terminate();

          if (!string.IsNullOrEmpty(errorMessage))
          {
            MessageBox.ShowError(errorMessage);
          }

          return;
        }

        // Only a fully loaded workspace reaches the tool window, which then owns its lifetime.
        ShowWorkspaceToolWindow(workspace, workspaceLifetimeDefinition);
      });
    }

    /// <summary>
    /// Loads fileName into an existing workspace; the merge routine uses this method as well. Every
    /// failure leaves through ConvertAndRethrowException, so callers only need to read the message.
    /// </summary>
    public void OpenSnapshotInWorkspace([NotNull] string fileName, bool isTemporarySnapshot, [CanBeNull] ICoverageConfiguration configuration, [NotNull] IWorkspace workspace, [NotNull] IProgressIndicator progress)
    {
      if (fileName == null) throw new ArgumentNullException(nameof(fileName));
      if (workspace == null) throw new ArgumentNullException(nameof(workspace));
      if (progress == null) throw new ArgumentNullException(nameof(progress));

      try
      {
        var snapshotManager = workspace.GetComponent<IWorkspaceSnapshotManager>();
        var progressTracker = workspace.GetComponent<IWorkspaceProgressTracker>();
        var presentableNameManager = workspace.GetComponent<IWorkspacePresentableNameManager>();

        // History is updated before the load starts, so a snapshot that then fails to open is
        // still recorded.
        myOpenedSnapshotsHistory?.HandleSnapshotOpened(fileName);

        if (configuration != null)
        {
          myCoverageConfigurationsHistory?.HandleConfigurationSnapshotOpened(configuration, fileName);
        }

        // Temporary snapshots get the next indexed title, while a file snapshot is titled by its
        // file name, e.g. "C:\work\Tests.x" gives "Tests".
        var workspaceName = isTemporarySnapshot
          ? string.Format(IndexedSnapshotNameFormat, myIndexedSnapshotsCounter++)
          : FileSystemPath.Parse(fileName, FileSystemPathInternStrategy.INTERN).NameWithoutExtension;
        presentableNameManager.SetExplicitPresentableName(workspaceName);

        // A temporary snapshot is saved only on demand, while a snapshot opened from a file writes
        // directly to its target location.
        snapshotManager.SetSnapshotPersistenceMode(isTemporarySnapshot
          ? SnapshotPersistenceMode.ManualSave
          : SnapshotPersistenceMode.DirectWriteToTargetLocation);

        using (var transientLifetime = new TransientLifetime(myLifetime))
        {
          // Wait blocks this worker thread until the load finishes and wraps any failure in
          // AggregateException; the transient lifetime ends the progress id once the load is done.
          var task = snapshotManager.OpenSnapshotAsync(fileName, true, progressTracker.CreateProgressId(transientLifetime, progress));
          task.Wait();
        }
      }
      catch (AggregateException e)
      {
        // GetBaseException unwraps to the innermost cause, so the mapping sees e.g.
        // FileNotFoundException rather than the wrapper; a cancellation surfaces here as itself
        // and is rethrown unchanged.
        ConvertAndRethrowException(e.GetBaseException());
      }
      catch (Exception e)
      {
        // Exceptions thrown inside the first catch block are not caught by this one, so each
        // failure is converted only once.
        ConvertAndRethrowException(e);
      }
    }

    /// <summary>
    /// Maps known load failures to ApplicationException with a readable message and rethrows
    /// anything else as is, e.g. OperationCanceledException, which the callers swallow without a
    /// message.
    /// </summary>
    private static void ConvertAndRethrowException(Exception e)
    {
      if (e is System.IO.FileNotFoundException)
        throw new ApplicationException(
          $"A part of the snapshot can't be found. Please make sure that snapshot is saved or copied correctly.");

      if (e is UnauthorizedAccessException || e is AccessViolationException)
      {
        throw new ApplicationException(
          $"Cannot open snapshot because of access issues.");
      }

      if (e is UnsupportedFormatException)
        throw new ApplicationException(
          $"Snapshot format is not supported. {e.Message}.");

      if (e is VersionMismatchException)
        throw new ApplicationException(
          $"You're trying to open snapshot of the version that is no longer supported.");

      throw e;
    }
    
    /// <summary>
    /// The factory lambda runs with the tool window's lifetime. Ending that lifetime terminates the
    /// workspace's lifetime, and the presentation built here stays registered in myOpenedSnapshots
    /// for as long as the window's lifetime lasts.
    /// </summary>
    public void ShowWorkspaceToolWindow(IWorkspace workspace, LifetimeDefinition workspaceLifetimeDefinition)
    {
      myWorkspaceToolWindowManager.ShowWorkspaceToolWindow(workspace.GetComponent<WorkspaceId>(),
        lifetime =>
        {
          lifetime.OnTermination(workspaceLifetimeDefinition.Terminate);

          var workspacePresentation = myWorkspacePresentationFactory.CreatePresentation(
            lifetime, workspace, EmptyList<object>.Instance);

          myOpenedSnapshots.Add(lifetime, workspacePresentation);

          return workspacePresentation;
        });
    }

    /// <summary>
    /// Any exception while asking a presentation for its location is logged and counted as no
    /// match, so a faulty presentation never blocks opening; presentations without a location
    /// provider also never match.
    /// </summary>
    private bool SnapshotLocationEquals(IWorkspacePresentation workspacePresentation, string targetLocation)
    {
      try
      {
        var snapshotLocationProvider = workspacePresentation.TryGetComponent<ISnapshotLocationProvider>();
        if (snapshotLocationProvider is null)
        {
          return false;
        }

        return snapshotLocationProvider.GetSnapshotLocation() == targetLocation;
      }
      catch (Exception e)
      {
        myLogger.LogExceptionSilently(e);
        return false;
      }
    }
  }

}
