/*
 * Opens editors for project files or bare disk paths by asking the Visual Studio frontend through
 * an interop, then waits for the matching text control to show up on the backend side. Each open
 * registers a reason keyed by path and a unique id, so opens of the same path run one after
 * another, and IsFileOpenInProgress stays true while any open is registered. OpenEditorAsync
 * reuses a matching existing text control when it can. Otherwise it locks the document, switches
 * its operations handler to a transitional one, may close editors of shared-project files, calls
 * the frontend, maps what was opened back to project files and waits for a text control.
 * Activation sequence numbers stop older opens from taking focus away from newer ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.I18n;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Common.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.IDE;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Interfaces;
using JetBrains.ProjectModel.Search;
using JetBrains.TextControl;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.DataFlow;
using JetBrains.Util.DevEnv;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using JetBrains.Util.Logging;
using JetBrains.Util.Special;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Platform.VisualStudio.Backend.IDE
{
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  public partial class VsEditorManagerBackend : IEditorManager
  {
    /// <summary>
    /// Component lifetime; each open defines a nested lifetime under it, and queued unlock and
    /// handler-restore actions are bound to it.
    /// </summary>
    [NotNull]
    private readonly Lifetime myLifetime;
    [NotNull] private readonly ITextControlManager myTextControlManager;
    [NotNull] private readonly DocumentManager myDocumentManager;
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly IShellLocks myLocks;
    [NotNull] private readonly IFrameFocusHelper myFrameFocusHelper;
    [NotNull]
    private readonly VsDocumentModelSynchronization myVsDocumentModelSynchronization;
    [NotNull] private readonly ProjectContext myProjectContext;
    [NotNull] private readonly IRunningDocuments myRunningDocuments;
    [NotNull] private readonly ICommandProcessor myCommandProcessor;
    [NotNull]
    private readonly IVsEnvironmentInformation myVSEnvironmentInformation;
    [NotNull]
    private readonly IBackendProjectModelLocator
        myBackendProjectModelLocator;
    [NotNull] private readonly ILogger myLogger;
    [NotNull]
    private readonly IVsEditorManagerBackToFrontInterop myVsEditorManagerBackToFrontInterop;
    [NotNull]
    private readonly IProjectModelSynchronizerBackToFrontInterop
        myProjectModelSynchronizerBackToFrontInterop;
    /// <summary>
    /// Path and open id of every open in progress. Each entry is added under the open's nested
    /// lifetime, so it disappears when OpenEditorAsync terminates that lifetime in its finally
    /// block.
    /// </summary>
    [NotNull] private readonly Reasons<(VirtualFileSystemPath Path, string OpenId)>
      myFileOpenOperationsInProgress;
    ///<summary>
    /// Initializes a new instance of the <see cref="VsEditorManagerBackend" /> class.
    ///</summary>
    public VsEditorManagerBackend([NotNull] Lifetime lifetime,
      [NotNull] ITextControlManager textControlManager,
      [NotNull] DocumentManager documentManager,
      [NotNull] ISolution solution,
      [NotNull] IFrameFocusHelper frameFocusHelper,
      [NotNull] VsDocumentModelSynchronization vsDocumentModelSynchronization,
      [NotNull] IVsEditorManagerBackToFrontInterop vsEditorManagerBackToFrontInterop,
      [NotNull]
      IProjectModelSynchronizerBackToFrontInterop projectModelSynchronizerBackToFrontInterop,
      [NotNull] ProjectContext projectContext,
      [NotNull] IRunningDocuments runningDocuments,
      [NotNull]
      ICommandProcessor commandProcessor,
      [NotNull] IVsEnvironmentInformation vsEnvironmentInformation,
      [NotNull]
      IBackendProjectModelLocator backendProjectModelLocator,
      [NotNull] ILogger logger)
    {
      this.myLifetime = lifetime;
      this.myTextControlManager = textControlManager;
      this.myDocumentManager = documentManager;
      this.mySolution = solution;
      // The lock object is taken from the solution rather than injected separately.
      this.myLocks = solution.Locks;
      this.myFrameFocusHelper = frameFocusHelper;
      this.myVsDocumentModelSynchronization = vsDocumentModelSynchronization;
      this.myVsEditorManagerBackToFrontInterop = vsEditorManagerBackToFrontInterop;
      this.myProjectModelSynchronizerBackToFrontInterop =
          projectModelSynchronizerBackToFrontInterop;
      this.myProjectContext = projectContext;
      this.myRunningDocuments = runningDocuments;
      this.myCommandProcessor = commandProcessor;
      this.myVSEnvironmentInformation = vsEnvironmentInformation;
      this.myBackendProjectModelLocator = backendProjectModelLocator;
      this.myLogger = logger;
      this.myFileOpenOperationsInProgress =
	      new Reasons<(VirtualFileSystemPath, string)>(
		      "EditorManager.FileOpenOperationsInProgress",
		      logger);
      // Derived from the reasons set: true while at least one open is registered, false once all
      // of them have ended.
      this.IsFileOpenInProgress = myFileOpenOperationsInProgress.AreEmpty.Not();
    }

    /// <summary>
    /// A null project file is rejected before any counter, reason or lock is touched.
    /// </summary>
    [Guard(Rgc.Guarded)]
    Task<ITextControl> IEditorManager.OpenProjectFileAsync(
      IProjectFile projectFile,
      OpenFileOptions options)
    {
      if (projectFile is null)
        throw new ArgumentNullException(nameof(projectFile));

      // The project file's own location serves as the path, which is used when the frontend is
      // asked to open by location.
      return OpenEditorAsync(projectFile, projectFile.Location, options);
    }

    /// <summary>
    /// Shared body of both open entry points; projectFileOriginal is null for path-only opens.
    /// Returns null for fire-and-forget opens, when the frontend opens nothing, when no project
    /// file can be resolved, or when no text control appears in time.
    /// </summary>
    private async Task<ITextControl> OpenEditorAsync(
      [CanBeNull] IProjectFile projectFileOriginal,
      [NotNull] VirtualFileSystemPath location,
      OpenFileOptions options)
    {
      // KEEP_CURRENT opens only read the counter, so they never demote other opens; activating
      // opens take a fresh number. Example: activating open A gets 1, activating open B gets 2;
      // when A reaches its text control the counter is 2, which is above 1, so A's activation is
      // withheld and B keeps focus.
      var nOwnActivationSequenceNumber = options.Activation == TabActivation.KEEP_CURRENT
        ? Volatile.Read(ref myEditorOpeningWithActivationSequenceNumber)
        : Interlocked.Increment(ref myEditorOpeningWithActivationSequenceNumber);
      // Applies the options to a found or freshly opened text control, after re-checking whether
      // newer activating opens have started since this one began.
      void TextControlLevelOpenFileOptionsHelper(
        [NotNull] ITextControl existingTextControl)
      {
        EditorManagerEx.TextControlLevelOpenFileOptionsHelper(
          existingTextControl,
          WithholdActivationOptionsIfNewerEditorsWereOpened(
            options,
            nOwnActivationSequenceNumber));
      }

      // Declared with using var, so the log bracket closes only when the method exits, including
      // every early return.
      using var _1 = myLogger.UsingLogBracket(
        LoggingLevel.VERBOSE,
        $"Opening #{nOwnActivationSequenceNumber:N0} editor for {location.QuoteIfNeeded()}" +
        $" (project {projectFileOriginal?.GetProject()?.Name.QuoteIfNeeded()})" +
        $" as {options.QuoteIfNeeded()}).");

      // Everything acquired for this open is bound to this lifetime: command prolongation, the
      // in-progress reason, the document lock and the handler bracket. The finally block
      // terminates it.
      var lifetimeDefinition = Lifetime.Define(myLifetime);
      var lifetime = lifetimeDefinition.Lifetime;
      try
      {
        myLogger.Verbose("OpenEditorAsync file {0} from {1}",
          location,
          projectFileOriginal?.GetProject()?.Name);

        myCommandProcessor.ProlongCurrentCommand(lifetime,
          "Open file " + location.QuoteIfNeeded());

        // A null project or name concatenates as empty, so the fresh GUID alone keeps two opens of
        // the same path distinct.
        var currentFileOpenOperationOpenId =
          projectFileOriginal?.GetProject()?.Name + Guid.NewGuid().ToUpperCurlyString();

        myFileOpenOperationsInProgress.AddReason(
          lifetime,
          (location, currentFileOpenOperationOpenId));
        // Returns only once this open's entry is the first registered for the location, which
        // serializes concurrent opens of one file.
        await WaitForPreviousActivitiesForThisEditorAsync(lifetime,
          location,
          currentFileOpenOperationOpenId).ConfigureAwait(false);

        // The later work needs the main thread with read access, so the method moves to the main
        // dispatcher when either is missing.
        if (!myLocks.IsOnMainThreadGuarded() || !myLocks.IsReadAccessAllowed())
          await ((IThreading)myLocks).Tasks.YieldTo(myLifetime, Scheduling.MainDispatcher);

        myLogger.Verbose("OpenEditorAsync can proceed file {0} from {1}",
          location,
          projectFileOriginal?.GetProject()?.Name);
        // A file seen through a shared project is swapped for its copy in a compiled project when
        // one exists; a null input stays null.
        var projectFile = TrySwitchToNonSharedProject(projectFileOriginal);
        // False only for a null file or a failed switch; after the editor opens, the switch is
        // retried for every candidate file.
        var expectedTfmIsSetSuccessfully = TrySetTargetFrameworkId(projectFile, options);
        // Both the original and the swapped file are searched, deduplicated; the array is empty
        // for path-only opens.
        var projectFilesToLookForTextControls = new[] { projectFileOriginal, projectFile }
          .WhereNotNull()
          .Distinct()
          .ToImmutableArray();
        var existingTextControl = TryFindExistingTextControl(projectFilesToLookForTextControls,
          location);
        // Reusing an open editor skips the frontend entirely; only options such as activation are
        // applied to it.
        if (existingTextControl != null)
        {
          TextControlLevelOpenFileOptionsHelper(existingTextControl);
          return existingTextControl;
        }

        if (projectFile != null)
        {
          LockDocumentAndSwitchHandlers(lifetime,
            projectFile.GetDocument());
        }

        // A hidden file that is neither shared in the backend nor reported shared by the frontend
        // is dropped, so the frontend is asked to open it by location only.
        if (projectFile is not null &&
            projectFile.Properties.IsHidden &&
            !projectFile.IsShared() &&
            !myProjectModelSynchronizerBackToFrontInterop.IsSharedItem(
              projectFile.ToProjectModelElementSearchDescriptor()))
        {
          projectFile = null;
        }

        await CloseTextControlsForSharedFilesIfNecessaryAsync(location);

        // The preceding await may resume off the main thread, so the method switches back before
        // taking the read lock.
        if (!myLocks.IsOnMainThreadGuarded())
          await ((IThreading)myLocks).Tasks.YieldTo(myLifetime, Scheduling.MainDispatcher);

        IProjectFileSearchDescriptor filedescToOpen = null;
        VirtualFileSystemPath locationToOpen = null;
        // The descriptor captured before a transaction started is preferred, with the current
        // descriptor as fallback; without any descriptor the original location is used.
        myLocks.ExecuteWithReadLock(() =>
        {
          filedescToOpen =
            projectFile
              ?.TryGetProjectFileSearchDescriptorBeforeTransactionStarted() ??
            projectFile?.ToProjectFileSearchDescriptor();
          locationToOpen = filedescToOpen?.Location ?? location;
        });

        // The frontend reports the descriptor it actually opened, or null when it opened nothing.
        var filedescOpened =
          await myVsEditorManagerBackToFrontInterop.OpenEditorAsync(filedescToOpen,
            locationToOpen,
            options);

        // Fire-and-forget callers get null right after the frontend call; no text control is
        // awaited and target framework retries are skipped.
        if (options.FireAndForget)
          return null;

        if (filedescOpened == null)
        {
          myLogger.Warn(new InvalidOperationException(
                "Visual Studio would not open an editor for us.")
              .WithData("FilePathWeUsed", () => locationToOpen)
              .WithData("PathOriginal", () => location)
              .WithData("SearchDescriptorToOpen", () => filedescToOpen)
              .WithData("() => projectFilesToLookForTextControls",
                () => projectFilesToLookForTextControls)
          );

          return null;
        }

        // Path-only opens learn their project files from what Visual Studio reports, polling the
        // project model for up to 8 seconds.
        if (projectFilesToLookForTextControls.IsEmpty)
        {
          projectFilesToLookForTextControls =
            await ResolveOpenedFileSearchDescriptorAsync(lifetime, filedescOpened);
        }

        if (projectFilesToLookForTextControls.IsEmpty)
        {
          myLogger.Error(new InvalidOperationException(
            "We have opened a file editor in Visual Studio by disk file path, but could not figure out which project file it corresponds to in our project system.")
            .AddDataUnsafe("FilePathWeUsed", locationToOpen)
            .AddDataUnsafe("PathOriginal", location)
            .AddDataUnsafe("SearchDescriptorVsActuallyOpened",
              filedescOpened)
          );

          return null;
        }

        // Returns null after an 8-second timeout; that case is already logged as an error inside
        // the wait.
        var tcOpenedAndFound =
          await WaitForTextControlForFilesOrErrorAsync(projectFilesToLookForTextControls);

        if (tcOpenedAndFound is null)
          return null;

        await myLocks.StartMainRead(lifetime, () =>
        {
          TextControlLevelOpenFileOptionsHelper(tcOpenedAndFound);
        });

        // A failure while attaching to the text buffer is logged and swallowed; the text control
        // is still returned to the caller.
        try
        {
          var filedesc = await myLocks.StartMainRead(lifetime, () =>
          {
            var curDoc = myRunningDocuments.TryFindRunningDocument(
              tcOpenedAndFound.Id.DocumentId);

            Assertion.NotNull(
              curDoc,
              $"There is no running document with ID {tcOpenedAndFound.Id.DocumentId.QuoteIfNeeded()}.");

            var curProjectFile = myDocumentManager.TryGetProjectFile(
              curDoc);

            Assertion.NotNull(
              curProjectFile,
              "The document of a text control we've just opened for a file does not have a project file.");

            return curProjectFile!.ToProjectFileSearchDescriptor();
          });

          await myVsEditorManagerBackToFrontInterop
            .AttachToVsTextBufferOrSetTransitionalDocumentOperationsHandlerAsync(
              tcOpenedAndFound.Id,
              filedesc);
        }
        catch (Exception exc)
        {
          myLogger.Error(exc, "Could not do the dirty magic for a text control we have just opened.");
        }

        // Retried here because the project files may not have been known or ready before the
        // editor opened.
        if (!expectedTfmIsSetSuccessfully)
        {
          await myLocks.StartMainRead(lifetime, () =>
            projectFilesToLookForTextControls.ForEach(
              profile => TrySetTargetFrameworkId(profile, options)));
        }

        return tcOpenedAndFound;
      }
      finally
      {
        // Returns to the main dispatcher when needed before terminating, so removing the reason
        // and releasing the lock and handler brackets start from there.
        await ((IThreading)myLocks).Tasks.YieldToIfNeeded(
          lifetime,
          Scheduling.MainDispatcher);
        lifetimeDefinition.Terminate();
      }
    }

    /// <summary>
    /// The last focused text control of the current client is checked first, so it wins when
    /// several text controls match. A text control matches when its document equals any listed
    /// project file's document; the path is compared only when the list is empty. Returns null when
    /// nothing matches.
    /// </summary>
    private ITextControl TryFindExistingTextControl(
      ImmutableArray<IProjectFile> projectFilesToLookForTextControls,
      [NotNull] VirtualFileSystemPath location)
    {
      IEnumerable<ITextControl> textControls = myTextControlManager.TextControls;
      var lastFocusedTextControl =
        myTextControlManager.LastFocusedTextControlPerClient.ForCurrentClient();
      if (lastFocusedTextControl != null)
      {
        // Except followed by Prepend moves the focused text control to the front without listing
        // it twice.
        textControls = textControls.Except(lastFocusedTextControl).Prepend(lastFocusedTextControl);
      }

      foreach (var textControl in textControls)
      {
        foreach (var projectFile in projectFilesToLookForTextControls)
        {
          if (projectFile.GetDocument().Equals(textControl.Document))
            return textControl;
        }

        if (projectFilesToLookForTextControls.IsEmpty &&
            textControl.Document.TryGetFilePath() == location)
        {
          return textControl;
        }
      }

      return null;
    }

    /// <summary>
    /// Holds a running-document lock for the lifetime of the open, using a GUID-suffixed reason so
    /// that concurrent opens of one document hold separate locks. The unlock is queued under a read
    /// lock on the component lifetime, so it may run after this lifetime has already ended.
    /// </summary>
    private void LockDocumentAndSwitchHandlers(Lifetime lifetime,
      [NotNull] IDocument document)
    {
      var lockDocumentReason = "OpenEditorAsync" + Guid.NewGuid().ToString();

      lifetime.Bracket(
        () => myRunningDocuments.LockDocument(document, lockDocumentReason),
        runningDocumentId => myLocks.ExecuteOrQueueReadLock(myLifetime, "UnlockDocument",
          () => myRunningDocuments.UnlockDocument(
            runningDocumentId,
            lockDocumentReason)));

      // Only VsDocumentWhidbey documents switch handlers: a FileSystem handler becomes
      // Transitional at the start. At the end FileSystem is restored only if the handler is still
      // Transitional, so any other handler set in the meantime is kept.
      if (document is VsDocumentWhidbey vsDocumentWhidbey)
      {
        lifetime.Bracket(
          () =>
          {
            if (vsDocumentWhidbey.GetDocumentOperationsHandler() is
                FileSystemDocumentOperationsHandler)
            {
              vsDocumentWhidbey.SetDocumentOperationsHandler(
                DocumentOperationHandlerType.Transitional,
                sync: false);
            }
          },
          () =>
          {
            if (vsDocumentWhidbey.GetDocumentOperationsHandler() is
                TransitionalDocumentOperationsHandler)
            {
              // TryExecute skips the restore when the component lifetime has already ended.
              myLifetime.TryExecute(
                () => myLocks.ExecuteOrQueueReadLock(myLifetime, "SetDocumentOperationsHandler",
                  () => vsDocumentWhidbey.SetDocumentOperationsHandler(
                    DocumentOperationHandlerType.FileSystem,
                    sync: true)));
            }
          });
      }
    }

    /// <summary>
    /// Polls the project model for the project files matching the search descriptor of the file
    /// Visual Studio has opened, giving up after a timeout.
    /// </summary>
    private async Task<ImmutableArray<IProjectFile>>
      ResolveOpenedFileSearchDescriptorAsync(
      Lifetime lifetime,
      [NotNull] IProjectFileSearchDescriptor filedescOpened)
    {
      // The first lookup runs at once, with no delay. Delays then double from 2 ms up to a 64 ms
      // cap (2, 4, 8, 16, 32, 64, 64, …). Because the timeout is checked after each lookup, at
      // least one lookup always happens before the empty result.
      var stopwatch = LocalStopwatch.StartNew();
      var timeout = TimeSpan.FromSeconds(8);
      for (var nTimeInMs = 1;
        ;
        await Task.Delay(nTimeInMs = NumberUtil.AtMost(nTimeInMs << 1, 64), lifetime))
      {
        var opened = await myLocks.StartBackgroundRead(
          lifetime,
          () => myBackendProjectModelLocator.TryFindProjectFiles(filedescOpened));

        if (opened?.Count > 0)
        {
          return opened.ToImmutableArray();
        }

        if (stopwatch.Elapsed >= timeout)
          return ImmutableArray<IProjectFile>.Empty;
      }
    }


    /// <summary>
    /// The task is whatever the callback assigned; if the callback has not run by the time
    /// ExpectUnguardedCallback returns, the result is null. The activate flag chooses between
    /// activating the frame and keeping the current one.
    /// </summary>
    [NotNull]
    private Task<ITextControl> ExpectCallbackAndKeepCurrentFrameAsync(
      bool activate,
      [NotNull] Func<Task<ITextControl>> doOnOpen)
    {
      Task<ITextControl> textControlTask = null;

      myVsDocumentModelSynchronization.UnguardedCallbacks.ExpectUnguardedCallback(
        () =>
        {
          textControlTask = activate
            ? myFrameFocusHelper.ActivateFrameAsync(doOnOpen)
            : myFrameFocusHelper.KeepCurrentFrameAsync(doOnOpen);
        });

      return textControlTask;
    }

    /// <summary>
    /// Completes once this open's id is the first entry registered for the location. It re-checks
    /// each time the set's first reason changes.
    /// </summary>
    private async ValueTask WaitForPreviousActivitiesForThisEditorAsync(
      Lifetime lifetime,
      [NotNull] VirtualFileSystemPath location,
      string openId)
    {
      if (location == null)
        throw new ArgumentNullException(nameof(location));

      // First throws when no entry exists for the path; OpenEditorAsync registers its own entry
      // before calling, so one exists.
      bool CheckCurrentAbsent() => myFileOpenOperationsInProgress.GetAllReasons()
        .First(pair => pair.Path == location).OpenId == openId;

      if (CheckCurrentAbsent())
      {
        return;
      }

      // TrySetResult makes later notifications harmless after the first success.
      var prevOpenIsProgressTaskCompletionSource = new TaskCompletionSource<bool>();

      void ChangeHandler()
      {
        if (CheckCurrentAbsent())
        {
          prevOpenIsProgressTaskCompletionSource.TrySetResult(true);
        }
      }

      // MelbeTra disable once PossiblyImpureMethodCallOnReadonlyVariable
      myFileOpenOperationsInProgress.FirstReason.Change.Advise(lifetime, ChangeHandler);
      await prevOpenIsProgressTaskCompletionSource.Task.ConfigureAwait(false);
    }

    /// <summary>
    /// Demotes to KEEP_CURRENT when any activating open started after this one took its number;
    /// otherwise the options pass through unchanged.
    /// </summary>
    private OpenFileOptions WithholdActivationOptionsIfNewerEditorsWereOpened(
      OpenFileOptions options,
      int nOwnActivationSequenceNumber)
    {
      if (nOwnActivationSequenceNumber < Volatile.Read(ref myEditorOpeningWithActivationSequenceNumber))
      {
        options = options.WithActivation(TabActivation.KEEP_CURRENT);
      }

      return options;
    }

    /// <summary>
    /// Path-only open: no project file is known yet, so OpenEditorAsync resolves one from what the
    /// frontend reports.
    /// </summary>
    [Guard(Rgc.Guarded)]
    Task<ITextControl> OpenFileAsync(VirtualFileSystemPath fileName,
      OpenFileOptions options)
    {
      if (fileName == null)
        throw new ArgumentNullException(nameof(fileName));

      return OpenEditorAsync(null, fileName, options);
    }

    public IProperty<bool> IsFileOpenInProgress { get; }

    /// <summary>
    /// Incremented once per text control wait; the one-based value only appears in the timeout
    /// error data.
    /// </summary>
    long myNumTextControlsOpenedAlready;
    /// <summary>
    /// Incremented by every activating open and read by KEEP_CURRENT opens and by the demotion
    /// check.
    /// </summary>
    int myEditorOpeningWithActivationSequenceNumber;

    /// <summary>
    /// With a non-empty list, the match is made by document only and the location is never
    /// compared.
    /// </summary>
    ITextControl IEditorManager.TryGetTextControl(IProjectFile file)
    {
      return TryFindExistingTextControl(new[] { file }.ToImmutableArray(), file.Location);
    }

    bool IEditorManager.IsOpenedInTextControl(IProjectFile file)
    {
      return TryFindExistingTextControl(new[] { file }.ToImmutableArray(), file.Location) != null;
    }

    /// <summary>
    /// Closes the text control by id through the frontend; by default the user is prompted to save.
    /// </summary>
    [NotNull]
    public Task CloseTextControlAsync([NotNull] ITextControl textControl,
      CloseTextControlSaveOptions mode = CloseTextControlSaveOptions.PROMPT_SAVE)
    {
      return myVsEditorManagerBackToFrontInterop.CloseTextControlAsync(
        textControl.Id,
        mode);
    }

    /// <summary>
    /// Closes all text controls currently opened for the physical file at the given location,
    /// when the running Visual Studio requires it for files of shared projects.
    /// </summary>
    private async Task CloseTextControlsForSharedFilesIfNecessaryAsync(
      VirtualFileSystemPath location)
    {
      // Skipped unless the running Visual Studio, or a C++ file at the location, calls for it.
      if (!IsProperVisualStudioToInteropWithSharedProjects(location))
        return;
      var projectFilesThatMightBeClosedInAMoment =
        mySolution.FindProjectItemsByLocation(location).OfType<IProjectFile>().ToArray();
      // Text controls found per project file at the location, plus any found by path alone; the
      // hash set removes duplicates.
      var textControlsToClose =
        projectFilesThatMightBeClosedInAMoment.Select(pf => TryFindExistingTextControl(
          new[]
          {
            pf
          }.ToImmutableArray(),
          pf.Location))
        .Concat(
          TryFindExistingTextControl(ImmutableArray<IProjectFile>.Empty, location))
      .WhereNotNull().ToHashSet();
      if (textControlsToClose.IsEmpty())
        return;

      // Closes one at a time; a failure is logged (silently for cancellation) and the loop goes on
      // to the rest.
      foreach (var textControl in textControlsToClose)
      {
        try
        {
          await CloseTextControlAsync(textControl);
        }
        catch (Exception exception)
        {
          if (exception.IsOperationCanceled())
            Logger.LogExceptionSilently(exception);
          else
            Logger.LogException(exception);
        }
      }
    }

    /// <summary>
    /// Waits up to 8 seconds for a matching text control, listening both for new text controls and
    /// for new document-to-project-file mappings, since either may arrive last. Returns null on
    /// timeout after logging an error with the open text controls and the wanted files.
    /// </summary>
    [NotNull]
    [ItemNotNull]
    private async Task<ITextControl> WaitForTextControlForFilesOrErrorAsync(
      [ItemNotNull][NotNull] ImmutableArray<IProjectFile> filesToFindTextControlFor)
    {
      var timeout = TimeSpan.FromSeconds(8);

      // The first call gets 1, because Interlocked.Increment returns the value after incrementing.
      var numOurOperationNumberOneBased = Interlocked.Increment(
        ref myNumTextControlsOpenedAlready);

      async Task<ITextControl> WaitCoreAsync(Lifetime lifetime)
      {
        await ((IThreading)myLocks).Tasks.YieldTo(lifetime, Scheduling.MainDispatcher,
          TaskPriority.UI);
        myLocks.ExecuteWithReadLock(
          () => myLogger.Verbose(
            "WaitForTextControlForFilesOrErrorAsync: {0}",
            filesToFindTextControlFor.Select(
              pf =>
                $"{pf.Location} from {pf.GetProject()?.Name}")
              .QuoteListIfNeeded()));
        var futureOurTextControl =
          SubscribeForFutureOurOpenedTextControl(lifetime);
        if (!futureOurTextControl.IsCompleted)
        {
          // Whichever finishes first ends the wait; the delay is bound to the nested lifetime.
          await Task.WhenAny(Task.Delay(timeout, lifetime ), futureOurTextControl);
        }

        if (futureOurTextControl.IsCompleted)
        {
          return futureOurTextControl.Result.NotNull(
            JetBrains.Application.I18n.LocalizedStringExtensions.NON_LOCALIZABLE(
              "Expecting the successfully completed text control task to have it."));
        }

        // Reached only on timeout: the error is logged on the main thread and null is returned.
        await WaitForMainThread(lifetime);

        return null;
      }

      Task<ITextControl> SubscribeForFutureOurOpenedTextControl(
        Lifetime lifetime)
      {
        var futureOurTextControlAdded = lifetime.CreateTaskCompletionSource<ITextControl>();

        // A new text control brings both the document and the text control; the project file is
        // looked up later.
        myTextControlManager.TextControls.AddRemove.Advise_Add(
          lifetime,
          args => ProcessNewDocumentAndTextControl(
            args.Value.Document,
            args.Value,
            null));

        // A new mapping brings the project file and the document; the text control is looked up
        // later.
        myDocumentManager.Mapping.Added.Advise(lifetime,
          args => ProcessNewDocumentAndTextControl(
            args.Item2,
            null,
            args.Item1));

        return futureOurTextControlAdded.Task;

        void ProcessNewDocumentAndTextControl(
          [NotNull] IDocument document,
          [CanBeNull] ITextControl tc,
          [CanBeNull] IProjectFile profile)
        {
          using var _3 = myLocks.UsingReadLock();

          myLogger.Trace(
            $"Got an event to check for a potential tc on doc {document.QuoteIfNeeded()}, with candidate tc {tc.QuoteIfNeeded()}, candidate project file {(profile?.Location).QuoteIfNeeded()} (in project {(profile?.GetProject()?.Name).QuoteIfNeeded()}).");

          profile ??= myDocumentManager.TryGetProjectFile(document);

          if (profile == null)
          {
            myLogger.Trace($"Could not get a project file for document {document.QuoteIfNeeded()}.");
            return;
          }

          // Accepts the file itself, or a file whose physical file is shared by several project
          // files where a listed one belongs to a shared project. Example: the list holds the
          // shared project's file, but Visual Studio opened the copy in a compiled project.
          if (!(filesToFindTextControlFor.Contains(profile) ||
                profile.GetSharedProjectFiles() is { } projectFilesSharingPhysicalFile &&
                projectFilesSharingPhysicalFile.HasMultiple() &&
                projectFilesSharingPhysicalFile.Any(f => f.GetProject().IsSharedProject() &&
                                                         filesToFindTextControlFor.Contains(f))))
          {
            myLogger.Trace("This project file is not what we're looking for nor an equivalent.");
            return;
          }

          // When the event carried no text control, the first one showing this document is taken.
          tc ??= myTextControlManager.TextControls.FirstOrDefault(b => b.Document == document);

          if (tc is null)
          {
            myLogger.Trace(
              "We found a good document with a fitting project file, but there ain't any text control opened for it yet.");
            return;
          }

          myLogger.Trace(
            $"When opening an editor, found the matching text control by {document.QuoteIfNeeded()}, with tc {tc.QuoteIfNeeded()}, project file {profile.Location.QuoteIfNeeded()} (in project {profile.GetProject()?.Name.QuoteIfNeeded()}).");

          // The first match completes the task; later events are ignored.
          futureOurTextControlAdded.TrySetResult(tc);
        }
      }

      // Despite its name, this logs the timeout error after reaching the main thread.
      async Task WaitForMainThread(Lifetime lifetime)
      {
        await ((IThreading)myLocks).Tasks.YieldTo(lifetime, Scheduling.MainDispatcher,
          TaskPriority.UI);
        myLocks.ExecuteWithReadLock(() =>
        {
          var error =
            new InvalidOperationException(
                "We have opened an editor, but failed to find it, or it were not connected to the correct project file.")
              .WithData("() => timeout", () => timeout)
              .WithData("() => numOurOperationNumberOneBased", () => numOurOperationNumberOneBased)
              .WithData("OpenedTextControls._Summary", () => myTextControlManager.TextControls.QuoteSetIfNeeded())
              .WithData("OpenedTextControls", () => myTextControlManager.TextControls.Select(tc =>
                new Hashtable()
                {
                  { "TextControl", tc },
                  {
                    "Document", tc.Document
                  },
                  {
                    "ProjectFile",
                    myDocumentManager.TryGetProjectFile(
                      tc.Document)?.Location.FullPath
                  },
                  {
                    "Project",
                    myDocumentManager.TryGetProjectFile(
                      tc.Document)?.GetProject()?.Name
                  }
                }).ToArray())
              .WithData("FilesWeWant._Summary", () =>
                filesToFindTextControlFor.QuoteSetIfNeeded())
              .WithData("FilesWeWant",
                () => filesToFindTextControlFor.Select(
                  profile => $"{profile?.Location.FullPath} from {profile?.GetProject()?.Name}")
                .ToArray());
          myLogger.Error(error);
        });
      }

      // The wait runs under a lifetime nested in the component lifetime, to which the
      // subscriptions and the delay are bound.
      return await myLifetime.UsingNestedAsync(WaitCoreAsync);
    }

    /// <summary>
    /// Tries every 50 ms under a read lock and resolves the completion source with true on success,
    /// or false for an invalid file or when attempts run out. With nRetriesLeft 10 there are ten
    /// attempts: the tenth decrements 1 to 0 and stops.
    /// </summary>
    private void QueueTrySetTargetFrameworkIdWithRetries(
      [NotNull] IProjectFile projectFile,
      OpenFileOptions options,
      TaskCompletionSource<bool> taskCompletionSource,
      int nRetriesLeft)
    {
      myLocks.QueueAt(myLifetime,
        "QueueTrySetTargetFrameworkIdWithRetries " + nRetriesLeft,
        TimeSpan.FromMilliseconds(50),
        () => myLocks.ExecuteWithReadLock(() =>
        {
          if (!projectFile.IsValid())
          {
            myLogger.Verbose(
              "QueueTrySetTargetFrameworkIdWithRetries: invalid project file");
            taskCompletionSource.TrySetResult(false);
            return;
          }

          if (TrySetTargetFrameworkId(projectFile, options))
          {
            myLogger.Verbose(
              "QueueTrySetTargetFrameworkIdWithRetries: success!");
            taskCompletionSource.TrySetResult(true);
            return;
          }

          // Decremented before the check, so the count given is the total number of attempts, not
          // the number of extra ones.
          if (--nRetriesLeft <= 0)
          {
            myLogger.Verbose(
              "QueueTrySetTargetFrameworkIdWithRetries: out of retries");
            taskCompletionSource.TrySetResult(false);
            return;
          }

          QueueTrySetTargetFrameworkIdWithRetries(
            projectFile,
            options, taskCompletionSource,
            nRetriesLeft);
        }));
    }

    /// <summary>
    /// Returns the compiled-project copy of a shared file when the physical file has several
    /// project files, falling back to the file itself when no non-shared copy exists.
    /// </summary>
    [ContractAnnotation("null=>null;notnull=>notnull")]
    private IProjectFile TrySwitchToNonSharedProject(
      [CanBeNull] IProjectFile projectFile)
    {
      if (projectFile == null)
        return null;

      if (!projectFile.GetProject().IsSharedProject())
        return projectFile;

      // A shared-project file with no other copies has nothing to switch to.
      if (!projectFile.GetSharedProjectFiles().HasMultiple())
        return projectFile;

      myLogger.Warn(
        $"An attempt was made to open a shared file {projectFile.Location.QuoteIfNeeded()} from a shared project {projectFile.GetProject().QuoteIfNeeded()}, but the same file " +
        "is available through the compiled project. Visual Studio does not support opening a file in a Misc context when specific context is available. You should use specific project file from the compiled project."
      );

      return
        projectFile.GetSharedProjectFiles().FirstOrDefault(f => !f.GetProject().IsSharedProject())
        ?? projectFile;
    }

    /// <summary>
    /// True when there is nothing to do (no project, or no framework requested) or the framework
    /// already matches; false for a null file or a failed switch.
    /// </summary>
    private bool TrySetTargetFrameworkId(
      [CanBeNull] IProjectFile projectFile, OpenFileOptions options)
    {
      if (projectFile == null)
        return false;

      var project = projectFile.GetProject();

      if (project is null || options.TargetFrameworkId is null)
        return true;

      var oldTfm = myProjectContext.GetCurrentTargetFrameworkId(project);

      if (oldTfm == options.TargetFrameworkId)
      {
        myLogger.Verbose(
          "TrySetTargetFrameworkId project: {0}, tfm: {1}, result: true (already set)", project.Name, options.TargetFrameworkId);
        return true;
      }
      var success = myProjectContext.TrySetCurrentTargetFrameworkId(project,
        options.TargetFrameworkId);

      myLogger.Verbose(
        "TrySetTargetFrameworkId project: {0}, tfm: {1}, original tfm: {2}. Result={3}",
        project.Name,
        options.TargetFrameworkId,
        oldTfm,
        success);

      return success;
    }

    [NotNull]
    private Task<bool> TrySetTargetFrameworkIdWithRetriesAsync(
      [NotNull] IProjectFile projectFile, OpenFileOptions options)
    {
      // Starts ten queued attempts 50 ms apart; the task completes with their outcome.
      var taskCompletionSource = new TaskCompletionSource<bool>();
      QueueTrySetTargetFrameworkIdWithRetries(projectFile, options, taskCompletionSource,
        nRetriesLeft: 10);
      return taskCompletionSource.Task;
    }

    /// <summary>
    /// Visual Studio with major version 11 always qualifies; otherwise only when any project file
    /// at the location is C++.
    /// </summary>
    private bool IsProperVisualStudioToInteropWithSharedProjects(
      [NotNull] VirtualFileSystemPath location)
    {
      if (myVSEnvironmentInformation.VsVersion2.Major == 11)
      {
        return true;
      }

      if (mySolution.FindProjectItemsByLocation(location)
            .OfType<IProjectFile>()
            .Any(projectFile => projectFile.LanguageType.Is<CppProjectFileType>()))
      {
        return true;
      }

      return false;
    }
  }
}
