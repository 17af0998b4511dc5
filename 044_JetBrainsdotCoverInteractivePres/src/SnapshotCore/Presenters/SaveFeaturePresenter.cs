/*
 * Saves the current coverage snapshot to a file the user picks, and takes part in closing by
 * asking whether to save unsaved data first. Saving runs as a cancelable free-threaded task. After
 * it succeeds, SnapshotSettingsSaveRequested fires and the snapshot's settings file is copied next
 * to the saved snapshot. QueryClose, OnCloseCancelled and BeforeClosed share the
 * myClosingConfirmed flag: QueryClose records the user's answer, OnCloseCancelled clears it, and
 * BeforeClosed asks again, without a cancel option, only when it is not set. Dialogs are shown
 * through delegates that the view assigns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Progress;
using JetBrains.Common.Util;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Core;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.dotCover.Workspace.Contract.SnapshotCore;
using JetBrains.dotCover.Workspace.Contract.WorkspaceCore;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters
{
  [SnapshotPresentationComponent]
  public class SaveFeaturePresenter : ISaveFeaturePresenter
  {
    private readonly ILogger myLogger;

    /// <summary>
    /// Parent of the transient lifetime created for each save, so that save's progress id ends with
    /// it.
    /// </summary>
    private readonly Lifetime myLifetime;

    private readonly ISnapshotSaver mySnapshotSaver;
    private readonly ISnapshotLocationProvider mySnapshotLocationProvider;
    private readonly ISnapshotSettingsProvider mySnapshotSettingsProvider;
    private readonly IWorkspaceSnapshotManager myWorkspaceSnapshotManager;
    private readonly IWorkspacePresentableNameManager myPresentableNameManager;
    private readonly ISnapshotDialogManager mySnapshotDialogManager;
    private readonly UITaskExecutor myUITaskExecutor;
    private readonly IWorkspaceProgressTracker myProgressTracker;
    private readonly IWorkspaceHealthTracker myWorkspaceHealthTracker;

    private readonly IContextBoundSettingsStoreLive myContextBoundSettingsStore;

    /// <summary>
    /// Fired after a successful save, and when closing finds a save already in progress.
    /// </summary>
    public ISimpleSignal SnapshotSettingsSaveRequested { get; }

    public SaveFeaturePresenter(
      [NotNull] Lifetime lifetime,
      [NotNull] ISnapshotSaver snapshotSaver,
      [NotNull] ISnapshotLocationProvider snapshotLocationProvider,
      [NotNull] ISnapshotSettingsProvider snapshotSettingsProvider,
      [NotNull] IWorkspaceSnapshotManager workspaceSnapshotManager,
      [NotNull] IWorkspacePresentableNameManager presentableNameManager,
      [NotNull] ISnapshotDialogManager snapshotDialogManager, 
      [NotNull] UITaskExecutor uiTaskExecutor,
      [NotNull] IWorkspaceProgressTracker progressTracker,
      [NotNull] ISettingsStore settingsStore,
      [NotNull] IWorkspaceHealthTracker workspaceHealthTracker)
    {
      if (settingsStore == null) throw new ArgumentNullException(nameof(settingsStore));
      myLogger = Logger.GetLogger(GetType());
      myLifetime = lifetime;
      mySnapshotSaver = snapshotSaver ?? throw new ArgumentNullException(nameof(snapshotSaver));
      mySnapshotLocationProvider = snapshotLocationProvider ?? throw new ArgumentNullException(nameof(snapshotLocationProvider));
      mySnapshotSettingsProvider = snapshotSettingsProvider ?? throw new ArgumentNullException(nameof(snapshotSettingsProvider));
      myWorkspaceSnapshotManager = workspaceSnapshotManager ?? throw new ArgumentNullException(nameof(workspaceSnapshotManager));
      myPresentableNameManager = presentableNameManager ?? throw new ArgumentNullException(nameof(presentableNameManager));
      mySnapshotDialogManager = snapshotDialogManager ?? throw new ArgumentNullException(nameof(snapshotDialogManager));
      myUITaskExecutor = uiTaskExecutor ?? throw new ArgumentNullException(nameof(uiTaskExecutor));
      myProgressTracker = progressTracker ?? throw new ArgumentNullException(nameof(progressTracker));
      myWorkspaceHealthTracker = workspaceHealthTracker ?? throw new ArgumentNullException(nameof(workspaceHealthTracker));

      // Bound application-wide and kept live for the presenter's lifetime. It is read for
      // AskUserForSnapshotSave on close and written when the user picks never-save.
      myContextBoundSettingsStore = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);

      SnapshotSettingsSaveRequested = new SimpleSignal(lifetime, "SaveFeaturePresenter.SnapshotSettingsSaveRequested");
    }

    /// <summary>
    /// Saves via TrySaveSnapshot and, on success, offers to open Explorer with the saved file
    /// selected. A failed or cancelled save is only logged here, because TrySaveSnapshot shows any
    /// error itself.
    /// </summary>
    public void SaveSnapshot()
    {
      if (!TrySaveSnapshot(out var fileName))
      {
        myLogger.Info("Failed to save coverage snapshot");
        return;
      }

      if (ShowYesNoDialog("Coverage snapshot has been successfully saved. Do you want to open snapshot folder?"))
        try { Process.Start("explorer.exe", "/select, \"" + fileName + "\""); }
        catch (Exception ex)
        {
          // Failing to launch Explorer does not undo the save; the exception is logged without
          // rethrowing and reported in a dialog.
          Logger.LogExceptionSilently(ex);
          ShowErrorDialog("Failed to open snapshot folder");
        }
    }

    /// <summary>
    /// Answer recorded by QueryClose; while true, BeforeClosed skips a second prompt, until
    /// OnCloseCancelled clears it.
    /// </summary>
    private bool myClosingConfirmed;

    public int QueryClosePriority => 10;

    /// <summary>
    /// Returns whether the window may close, checking in order. Communication issues, a save
    /// already in progress, the ask setting being off, or no unsaved data each allow closing with
    /// no prompt; otherwise the answer comes from the cancelable dialog.
    /// </summary>
    public bool QueryClose()
    {
      //if can not save snapshot on closing - just close
      if (myWorkspaceHealthTracker.HasCommunicationIssues)
        return true;

      //if snapshot is being saving now - just close
      if (myWorkspaceSnapshotManager.GetSnapshotPersistenceMode() == SnapshotPersistenceMode.SnapshotSavingInProgress)
      {
        // No prompt is shown while a save is running, but the settings-save signal is still fired
        // before closing is allowed.
        SnapshotSettingsSaveRequested.Fire();
        return true;
      }

      // if there is nothing to save - just close 
      if (!myContextBoundSettingsStore.GetValue((GeneralSettingsKey key) => key.AskUserForSnapshotSave) || !mySnapshotSaver.HasUnsavedData())
        return true;

      // in other case user need to be asked what to do
      AskUserForSnapshotSaveBeforeClosing(
        closingCanBeCanceled: true,
        closingConfirmed: out myClosingConfirmed);

      return myClosingConfirmed;
    }

    public void OnCloseCancelled()
    {
      myClosingConfirmed = false;
    }

    /// <summary>
    /// Runs when QueryClose did not confirm closing. It repeats the same checks but asks with a
    /// non-cancelable dialog, so the answer cannot stop the close and is discarded.
    /// </summary>
    public void BeforeClosed()
    {
      //if user already confirm closing - recheck is redundant
      if (myClosingConfirmed)
        return;

      //if can not save snapshot on closing - just close
      if (myWorkspaceHealthTracker.HasCommunicationIssues)
        return;

      //if snapshot is being saving now - just close
      if (myWorkspaceSnapshotManager.GetSnapshotPersistenceMode() == SnapshotPersistenceMode.SnapshotSavingInProgress)
      {
        SnapshotSettingsSaveRequested.Fire();
        return;
      }

      // if there is nothing to save - just close 
      if (!myContextBoundSettingsStore.GetValue((GeneralSettingsKey key) => key.AskUserForSnapshotSave) || !mySnapshotSaver.HasUnsavedData())
        return;

      // in other case user need to be asked what to do
      AskUserForSnapshotSaveBeforeClosing(
        closingCanBeCanceled: false,
        closingConfirmed: out var closingConfirmed);
    }

    /// <summary>
    /// Returns false when the user cancels the file picker, when saving throws, or when the task
    /// ends without success. fileName holds whatever the picker returned, even when saving fails.
    /// </summary>
    private bool TrySaveSnapshot(out string fileName)
    {
      if (!mySnapshotDialogManager.SelectTargetSnapshotForSaving(myPresentableNameManager.GetPresentableName(), out fileName))
        return false;

      var snapshotSaved = false;
      string errorMessage = null;
      // An out parameter cannot be captured by a lambda, so the chosen name is copied to a local
      // for the task.
      var fileNameCopy = fileName;

      // The task body writes snapshotSaved and errorMessage, which are read right after
      // ExecuteTask returns.
      myUITaskExecutor.FreeThreaded.ExecuteTask("Saving snapshot", TaskCancelable.Yes, progress =>
      {
        try
        {
          // The transient lifetime scopes the progress id to this one save. Wait blocks the task
          // thread until the asynchronous save finishes and wraps its failure in an
          // AggregateException.
          using (var transientLifetime = new TransientLifetime(myLifetime))
            mySnapshotSaver.SaveSnapshotAsync(fileNameCopy, myProgressTracker.CreateProgressId(transientLifetime, progress)).Wait();
          snapshotSaved = true;
        }
        catch (AggregateException ex)
        {
          myLogger.LogAggregatedException(ex, true);
          errorMessage = ErrorsProcessingHelper.GetErrorMessageByException(ex);
        }
        catch (Exception ex)
        {
          myLogger.LogExceptionSilently(ex);
          errorMessage = ErrorsProcessingHelper.GetErrorMessageByException(ex);
        }
      });

      // Settings are copied only after a successful save; a failure that yields no message shows
      // no dialog.
      if (snapshotSaved)
      {
        SnapshotSettingsSaveRequested.Fire();
        CopySnapshotSettingsFile(FileSystemPath.Parse(fileName));
      }

      else if (!string.IsNullOrEmpty(errorMessage))
        ShowErrorDialog("Failed to save coverage snapshot. " + errorMessage);

      return snapshotSaved;
    }

    /// <summary>
    /// closingConfirmed starts true, so a missing dialog delegate, an empty message, a do-not-save
    /// answer or a never-save answer all let the window close. Only escaping a cancelable dialog,
    /// or a save that fails or is cancelled, gives false.
    /// </summary>
    private void AskUserForSnapshotSaveBeforeClosing(bool closingCanBeCanceled, out bool closingConfirmed)
    {
      //if asking user is not allowed - just close
      closingConfirmed = true;
      if (ShowSnapshotSavingConfirmationDialog == null)
        return;

      var dialogMessage = GetSnapshotSavingConfirmationText(closingCanBeCanceled);
      if (string.IsNullOrEmpty(dialogMessage))
        return;

      var dialogPresenter = new SnapshotSavingConfirmationDialogPresenter(dialogMessage, closingCanBeCanceled);
      ShowSnapshotSavingConfirmationDialog(dialogPresenter);

      //if closing was cancelable and user escaped from dialog - abort closing
      if (dialogPresenter.Result == null)
      {
        if (closingCanBeCanceled)
          closingConfirmed = false;
        return;
      }

      switch (dialogPresenter.Result)
      {
        case SnapshotSavingConfirmationResult.SaveSnapshot:
          //if snapshot saving was cancelled by user it can not be saved - do not close
          closingConfirmed = TrySaveSnapshot(out _);
          break;

        case SnapshotSavingConfirmationResult.NeverSaveSnaphots:
          // Turns off AskUserForSnapshotSave in the application-wide store, so later closes skip
          // the prompt.
          myContextBoundSettingsStore.SetValue((GeneralSettingsKey key) => key.AskUserForSnapshotSave, false);
          break;
      }
    }

    /// <summary>
    /// Flushes the snapshot settings first so the copied file is current. It then copies the
    /// settings file for the current snapshot location to the path derived the same way from the
    /// target snapshot, overwriting any existing file.
    /// </summary>
    private void CopySnapshotSettingsFile(FileSystemPath targetSnapshotFilePath)
    {
      mySnapshotSettingsProvider.SaveToDiskNow();

      var currentSettingsFilePath = FileSystemPath.Parse(mySnapshotLocationProvider.GetSnapshotLocation());
      var settingsFilePath = SnapshotSettingsFilePathBuilder.GetSettingsFilePath(currentSettingsFilePath);

      var targetSettingsFilePath = SnapshotSettingsFilePathBuilder.GetSettingsFilePath(targetSnapshotFilePath);
      settingsFilePath.CopyFile(targetSettingsFilePath, true);
    }

    #region ui interactions stuffs

    /// <summary>
    /// Set by the view and readable only inside the presenter.
    /// </summary>
    public Func<string, bool> ShowYesNoDialog { private get; set; }
    public Action<string> ShowErrorDialog { private get; set; }
    public Action<ISnapshotSavingConfirmationDialogPresenter> ShowSnapshotSavingConfirmationDialog { private get; set; }

    /// <summary>
    /// Virtual so a derived presenter can change the prompt; returning null or empty makes
    /// AskUserForSnapshotSaveBeforeClosing skip the dialog and confirm closing.
    /// </summary>
    protected virtual string GetSnapshotSavingConfirmationText(bool closingCanBeCanceled)
    {
      return "Do you want to save coverage snapshot '" + myPresentableNameManager.GetPresentableName() + "'?";
    }

    /// <summary>
    /// Exposes this instance as ISaveFeaturePresenter under the SaveFeaturePresenter data constant,
    /// so data-context consumers can reach it.
    /// </summary>
    public IEnumerable<IDataRule> GetDataRules()
    {
      return DataRules
        .AddRule<ISaveFeaturePresenter>(nameof(SaveFeaturePresenter),
          WorkspaceDataConstants.SaveFeaturePresenter, this);
    }

    #endregion ui interactions stuffs
  }
}
