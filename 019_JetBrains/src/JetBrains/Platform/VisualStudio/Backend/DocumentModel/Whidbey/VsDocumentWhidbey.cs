/*
 * Keeps a document's text in step with whichever operations handler is currently active: a Visual
 * Studio text-buffer handler, a file-system handler, a transitional handler or an in-memory text
 * handler. SetOperationsHandler is the central switch. The reset, release, move and type-based
 * setters all reach it, and it carries text across from the previous handler or from the new one.
 * A Visual Studio handler is created for each attach in RegisterAttachToVsTextBuffer under a
 * sequential lifetime; ending that lifetime clears it and detaches it if it is active. A preferred
 * text, stamped with the modification stamp, can be recorded in advance so that the next switch
 * pushes that text into the handler instead of pulling the handler's text.
 */
using System;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Changes;
using JetBrains.Application.Infra;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.DocumentModel.Storage;
using JetBrains.DocumentModel.Transactions;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Backend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey
{
  public class VsDocumentWhidbey : VsDocumentCommon
  {
    private static readonly ILogger ourLogger = Logger.GetLogger<VsDocumentWhidbey>();
    /// <summary>
    /// PreferThisTextOnSettingVSDOH records the stamp and text under this key, and
    /// SetOperationsHandler consumes it once when synchronizeText is true. While it is set,
    /// SynchronizeDocument also skips the disk sync for handlers that are not Visual Studio
    /// handlers.
    /// </summary>
    private static readonly Key<Tuple<ModificationStamp, string>> ourPreferrableTextOnSettingVSDOH =
      new Key<Tuple<ModificationStamp, string>>("PreferrableTextOnSettingVSDOH");
    /// <summary>
    /// Remembers the last non-null moniker reported by a handler, so Moniker still answers after
    /// the handler has been dropped.
    /// </summary>
    private string myMruMoniker;
    private readonly IDocumentStorageHelpers myDocumentStorageHelpers;
    [CanBeNull]
    private IDocumentOperationsHandler myDocumentOperationsHandler;
    /// <summary>
    /// Each attach calls Next, which ends the previous lifetime before starting a new one, so at
    /// most one Visual Studio handler created here is alive at a time.
    /// </summary>
    private readonly SequentialLifetimes myVsdohLifetimes;
    [CanBeNull]
    private IVsDocumentOperationsHandlerWhidbey myVsdoh;
    private readonly VSDOHBackCreator myVSDOHBackCreator;
    private readonly IVSDOHBackToFront myVsdohBackToFront;
    private readonly IVsDocumentWhidbeyBackToFront myVsDocumentWhidbeyBackToFront;
    private readonly IVsDocumentReadOnlyRegions myVsDocumentReadOnlyRegions;
    /// <summary>
    /// When set, HandleExternalChange only writes the change into this document's own buffer and
    /// bypasses the base handling.
    /// </summary>
    internal bool myOnlyApplyDocumentChangeToTheOwnTextBuffer;

    public RunningDocumentId DocumentId { get; private set; }

    [NotNull]
    public readonly IProperty<bool> TextBufferChanging;

    private readonly ICollectionEvents<object> myReadOnlyLockRequests;

    /// <summary>
    /// The document starts with the text and encoding of the handler given, which stays its active
    /// handler until another is set.
    /// </summary>
    public VsDocumentWhidbey([NotNull] IDocumentOperationsHandler documentOperationsHandler,
      [NotNull] IDocumentTransactionManager transactionManager,
      [NotNull] Func<IDocument, ModificationCookie> ensureWritableHandler, [NotNull] IShellLocks locks,
      [NotNull] DocumentChangeManager documentChangeManager, [NotNull] IDocumentOwner owner,
      [NotNull] IDocumentStorageHelpers documentStorageHelpers,
      [NotNull] IVsDocumentWhidbeyBackToFront vsDocumentWhidbeyBackToFront,
      [NotNull] VSDOHBackCreator vsdohBackCreator, [NotNull] IVsDocumentReadOnlyRegions vsDocumentReadOnlyRegions,
      [NotNull] IVSDOHBackToFront vsdohBackToFront)
      : base(transactionManager, documentOperationsHandler.GetText(out var encoding), ensureWritableHandler, locks,
        documentChangeManager, owner)
    {
      myDocumentOperationsHandler = documentOperationsHandler;
      myDocumentStorageHelpers = documentStorageHelpers;
      myVsDocumentWhidbeyBackToFront = vsDocumentWhidbeyBackToFront;
      myVSDOHBackCreator = vsdohBackCreator;
      myVsDocumentReadOnlyRegions = vsDocumentReadOnlyRegions;
      myVsdohBackToFront = vsdohBackToFront;
      myVsdohLifetimes = new SequentialLifetimes(Lifetime.Eternal);
      TextBufferChanging = new Property<bool>("VsDocumentWhidbey.TextBufferChanging", false);
      myReadOnlyLockRequests = new CollectionEvents<object>("VsDocumentWhidbey.ReadOnlyLockRequests");
      Encoding = encoding;
    }

    /// <summary>
    /// Prefers the live handler's moniker and caches it. With no handler and nothing cached, for
    /// example before any handler reported one, the result is "&lt;unknown&gt;".
    /// </summary>
    public override string Moniker
    {
      get
      {
        var moniker = myDocumentOperationsHandler?.Moniker;
        if (moniker != null)
          myMruMoniker = moniker;
        return myMruMoniker ?? "<unknown>";
      }
    }

    public override bool ContainsReadOnlyRegions() => myDocumentOperationsHandler?.ContainsReadOnlyRegions() ?? false;

    public bool IsEarlyBound { get; private set; }

    /// <summary>
    /// Drops the active handler only when it is the Visual Studio handler, and tells the front end
    /// to end its lifetime. myVsdoh itself stays set until the attach lifetime ends.
    /// </summary>
    private void TerminateVsdoh()
    {
      var wasVs = myDocumentOperationsHandler is IVsDocumentOperationsHandlerWhidbey;
      if (myDocumentOperationsHandler == myVsdoh && myDocumentOperationsHandler != null)
      {
        myDocumentOperationsHandler = null;
        if (wasVs)
          myVsDocumentWhidbeyBackToFront.TerminateVsdohLifetime(DocumentId);
      }
    }

    /// <summary>
    /// With the flag set, the change goes only to the own text buffer and the timestamp is not
    /// used.
    /// </summary>
    public override void HandleExternalChange(DocumentChange documentChange, ModificationStamp timestamp)
    {
      if (myOnlyApplyDocumentChangeToTheOwnTextBuffer)
      {
        ApplyDocumentChangeToTheOwnTextBuffer(documentChange);
        return;
      }

      base.HandleExternalChange(documentChange, timestamp);
    }

    /// <summary>
    /// The switch happens first, then one of three sync paths: replay changes held by a
    /// transitional handler, push text into Visual Studio after a text handler, or the general
    /// synchronizeText path. The first two return early.
    /// </summary>
    public void SetOperationsHandler([NotNull] IDocumentOperationsHandler handler, bool synchronizeText)
    {
      if (handler == null)
        throw new ArgumentNullException(nameof(handler));

      var previousHandler = myDocumentOperationsHandler;
      var moniker = Moniker;

      // Passing the already active handler skips the switch, but the sync steps below still run.
      if (!ReferenceEquals(handler, myDocumentOperationsHandler))
      {
        // Switching to anything other than the Visual Studio handler detaches that handler if it
        // was active.
        if (!ReferenceEquals(handler, myVsdoh))
          TerminateVsdoh();

        myDocumentOperationsHandler = handler;
        ourLogger.Trace($"{handler.GetType().Name} is set for {moniker}.");
      }

      // Sync changes from Transitional DOH to the new one
      if (previousHandler is TransitionalDocumentOperationsHandler transitionalHandler)
      {
        var changes = transitionalHandler.GetChanges();
        ourLogger.Trace($"Sync changes from transitional DOH for {moniker}: {changes.Count} change(s)");
        // With no recorded changes, control falls through to the general synchronizeText path
        // below.
        if (!changes.IsEmpty())
        {
          if (handler is IVsDocumentOperationsHandlerWhidbey vsdohWhidbey)
          {
            vsdohWhidbey.SynchronizeTextFromTransitional(this, transitionalHandler, changes, moniker);
          }
          else
          {
            // A handler that is not a Visual Studio handler cannot take the replayed edits, so the
            // pending changes are persisted by saving the document instead.
            ourLogger.Warn($"Force save the document on setting FSDOH {moniker}");
            myDocumentStorageHelpers.SaveDocument(changes.First().Document);
          }

          if (transitionalHandler.DoSaveOnBinding)
          {
            var handlerWhidbey = handler as IVsDocumentOperationsHandlerWhidbey;
            if (handlerWhidbey != null)
            {
              handlerWhidbey.QueueSaveOnMapping();
              handlerWhidbey.ExecutePendingSave();
            }
          }
          return;
        }
      }
      else if (previousHandler is TextDocumentOperationsHandler textHandler && 
               handler is IVsDocumentOperationsHandlerWhidbey vsdohWhidbey)
      {
        ourLogger.Verbose($"TextDOH -> VSDOH for {Moniker}");

        // The whole Visual Studio text (0 to text.Length) is replaced with the text the previous
        // text handler held. For example, "ab" in the buffer and "abc" before gives a change over
        // 0..2 inserting "abc".
        var text = vsdohWhidbey.GetText(out _);
        var prevText = textHandler.GetText(out _);
        if (text != prevText)
        {
          using (AlterHacks.DocumentInitialSync())
          {
            var documentChange = new DocumentChange(this, 0, text.Length, prevText, LastModificationStamp);

            Logger.Catch(() => vsdohWhidbey.ApplyChange(documentChange));
          }
        }
        // This path returns whether or not synchronizeText is set.
        return;
      }

      if (!synchronizeText)
        return;

      // Reading and clearing together makes a recorded preferred text apply to at most one handler
      // switch.
      var expectedText = GetData(ourPreferrableTextOnSettingVSDOH);
      PutData(ourPreferrableTextOnSettingVSDOH, null);

      var newText = handler.GetText(out var encoding);

      var vsText = GetText();
      if (vsText == newText)
        return;

      // The recorded text is pushed into the handler only if the stamp shows no edits since it was
      // recorded and the document still holds exactly that text. Otherwise the handler's text wins
      // below.
      if (expectedText?.Item1 == LastModificationStamp)
      {
        if (vsText == expectedText?.Item2)
        {
          using (var cookie = EnsureWritable())
          {
            // If the document cannot be made writable, the handler and document are left out of
            // sync and only a warning is logged.
            if (cookie.EnsureWritableResult != EnsureWritableResult.SUCCESS)
            {
              ourLogger.Warn($"Cannot clear the document {moniker} for write access to sync");
              return;
            }

            using (AlterHacks.DocumentInitialSync())
            {
              var documentChange = new DocumentChange(this, 0, newText.Length, expectedText?.Item2, LastModificationStamp);
              Logger.Catch(() => handler.ApplyChange(documentChange));
              ourLogger.Trace($"Synchronized {moniker} by setting the preferred text");
            }
          }
          return;
        }
      }

      // Replaces the whole document (0 to current length) with the handler's text as an external
      // change, and adopts the handler's encoding when it reports one.
      ExpectCallbacksFromUnderlyingStore(() =>
      {
        // WRITE-LOCK: we should make all external changes under a write lock
        using (myLocks.UsingWriteLock())
        {
          var dc = new DocumentChange(this, 0, GetTextLength(), newText, LastModificationStamp);
          HandleExternalChange(dc, TimeStamp.NextValue);
          if (encoding != null)
            Encoding = encoding;
        }
      });

      ourLogger.Trace($"Synchronized {moniker} from Visual Studio to the document");
    }

    /// <summary>
    /// After detaching the Visual Studio handler, a missing handler is replaced by a text handler
    /// for an empty path or by a file handler otherwise. An existing file handler is replaced only
    /// when the path differs, and any other handler is kept. Text is pulled from disk only if the
    /// file exists.
    /// </summary>
    public void ResetDocumentOperationsHandler([CanBeNull] VirtualFileSystemPath path, bool synchronizeText)
    {
      ourLogger.Trace($"ResetDocumentOperationsHandler for moniker {Moniker} to path {path}, sync text: {synchronizeText}");

      TerminateVsdoh();

      if (myDocumentOperationsHandler == null)
      {
        if (FileSystemPathEx.IsNullOrEmpty(path))
        {
          SetOperationsHandler(new TextDocumentOperationsHandler(GetText(), myLocks), false);
          return;
        }
        else
        {
          IDocumentOperationsHandler fileSystemDocumentOperationsHandler = new FileSystemDocumentOperationsHandler(path, myLocks) ;
          SetOperationsHandler(fileSystemDocumentOperationsHandler, synchronizeText && path.ExistsFile);
          return;
        }
      }

      var currentFileSystemHandler = myDocumentOperationsHandler as FileSystemDocumentOperationsHandler;
      if (currentFileSystemHandler != null && !FileSystemPathEx.IsNullOrEmpty(path) &&
          currentFileSystemHandler.Location != path)
      {
        currentFileSystemHandler = new FileSystemDocumentOperationsHandler(path, myLocks);
        SetOperationsHandler(currentFileSystemHandler, synchronizeText && path.ExistsFile);
      }
    }

    /// <summary>
    /// A null path falls back to an in-memory handler holding the current text. Neither branch
    /// syncs text.
    /// </summary>
    public void Release([CanBeNull] VirtualFileSystemPath oldPath)
    {
      ourLogger.Trace($"Releasing to path '{oldPath}' for Moniker {Moniker}");

      if (oldPath == null)
        SetOperationsHandler(new TextDocumentOperationsHandler(GetText(), myLocks), false);
      else
        ResetDocumentOperationsHandler(oldPath, false);

      ourLogger.Trace($"Released {Moniker}");
    }

    /// <summary>
    /// Document edits are forwarded to the active handler. With no handler, the edit stays in the
    /// document only.
    /// </summary>
    protected override void ApplyInternalDocumentChange(DocumentChange documentChange, ModificationStamp timestamp)
    {
      // WRITE-LOCK: should always be under a write lock when making VS changes.
      using (myLocks.UsingWriteLock())
      {
        var documentOperationsHandler = myDocumentOperationsHandler;
        documentOperationsHandler?.ApplyChange(documentChange);
      }
    }

    public override string GetLineText(Int32<DocLine> lineNumber) => base.GetLineText(lineNumber);
    public override string GetText() => base.GetText();
    public override string GetText(TextRange fromRange) => base.GetText(fromRange);
    public override int GetTextLength() => base.GetTextLength();

    [Conditional("JET_MODE_ASSERT")]
    private static void AssertIsLoadCompleted()
    {
    }

    /// <summary>
    /// Only an active file handler is retargeted, and its text is not re-synced. Other handler
    /// kinds ignore the move.
    /// </summary>
    public void OnFileMoved([NotNull] VirtualFileSystemPath path)
    {
      if (FileSystemPathEx.IsNullOrEmpty(path))
        throw new ArgumentNullException(nameof(path));

      var fsdOperationsHandler = myDocumentOperationsHandler as FileSystemDocumentOperationsHandler;
      if (fsdOperationsHandler != null && fsdOperationsHandler.Location != path)
      {
        fsdOperationsHandler = new FileSystemDocumentOperationsHandler(path, myLocks);
        SetOperationsHandler(fsdOperationsHandler, false);
      }
    }

    /// <summary>
    /// A Visual Studio handler does its own sync. Otherwise a file handler reloads from disk,
    /// unless a preferred text is pending.
    /// </summary>
    public void SynchronizeDocument(bool reconcile)
    {
      var fsdOperationsHandler = myDocumentOperationsHandler;
      var vsdohWhidbey = fsdOperationsHandler as IVsDocumentOperationsHandlerWhidbey;
      if (vsdohWhidbey != null)
      {
        vsdohWhidbey.SynchronizeDocument(reconcile);
      }
      else
      {
        var preferred = GetData(ourPreferrableTextOnSettingVSDOH);
        if (preferred != null)
          return;

        var fileHandler = fsdOperationsHandler as FileSystemDocumentOperationsHandler;
        if (fileHandler != null)
          myDocumentStorageHelpers.SynchronizeDocumentContentsWithDiskFile(this, fileHandler.Location);
      }
    }

    /// <summary>
    /// Empty text counts as pending only for a file handler whose file did not exist. Non-empty
    /// text is pending unless the document has a path to a file that exists on disk.
    /// </summary>
    public bool ShouldSetPendingHandler()
    {
      if (string.IsNullOrEmpty(GetText()))
      {
        var fsdOperationsHandler = myDocumentOperationsHandler as FileSystemDocumentOperationsHandler;
        return fsdOperationsHandler != null && fsdOperationsHandler.FileDidNotExist;
      }

      var path = this.TryGetFilePath();
      if (!FileSystemPathEx.IsNullOrEmpty(path))
      {
        if (path.ExistsFile)
          return false;
      }

      return true;
    }

    public void SetDocumentOperationsHandler(DocumentOperationHandlerType handlerType, bool sync)
    {
      switch (handlerType)
      {
        // An empty path falls back to a text handler with the current text.
        case DocumentOperationHandlerType.FileSystem:
          {
            VirtualFileSystemPath path = this.TryGetFilePath();
            if (!FileSystemPathEx.IsNullOrEmpty(path))
            {
              SetOperationsHandler(new FileSystemDocumentOperationsHandler(path, myLocks), sync);
              return;
            }

            Logger.LogMessage(LoggingLevel.WARN, "Empty path for document {0} trying to set FSDOH", Moniker);
            SetOperationsHandler(new TextDocumentOperationsHandler(GetText(), myLocks), sync);
            break;
          }
        case DocumentOperationHandlerType.VisualStudio:
          // myVsdoh is null outside an attach lifetime, and SetOperationsHandler then throws
          // ArgumentNullException.
          SetOperationsHandler(myVsdoh, sync);
          break;
        case DocumentOperationHandlerType.Transitional:
          SetOperationsHandler(new TransitionalDocumentOperationsHandler(this, this.TryGetFilePath(), myLocks), sync);
          break;
        case DocumentOperationHandlerType.Text:
          SetOperationsHandler(new TextDocumentOperationsHandler(GetText(), myLocks), sync);
          break;
        default:
          throw new ArgumentOutOfRangeException(nameof(handlerType), handlerType, null);
      }
    }

    [Obsolete("For testing purposes only. Do not use it in features.")]
    public IDocumentOperationsHandler GetDocumentOperationsHandler() => myDocumentOperationsHandler;

    /// <summary>
    /// Each call replaces the previous attach. When this lifetime ends, myVsdoh is cleared,
    /// DocumentId returns to Invalid, and the handler is detached if it is still the active one.
    /// </summary>
    public void RegisterAttachToVsTextBuffer(RunningDocumentId documentId, bool isEarlyBound)
    {
      IsEarlyBound = isEarlyBound;
      myVsdohLifetimes.Next(lifetime =>
      {
        lifetime.AddAction(() => myVsdoh = null);
        lifetime.Bracket(() => DocumentId = documentId, () => DocumentId = RunningDocumentId.Invalid);
        var vsdoh = myVSDOHBackCreator.CreateVsdoh(lifetime, documentId, this, myDocumentStorageHelpers, myVsdohBackToFront);
        myVsdoh = vsdoh;
        lifetime.AddAction(() =>
        {
          if (ReferenceEquals(myDocumentOperationsHandler, vsdoh))
            myDocumentOperationsHandler = null;
        });
      });
    }

    public void TerminateVsTextBuffer() => myVsdohLifetimes.TerminateCurrent();

    /// <summary>
    /// True only when a Visual Studio handler is active and the front end reports the buffer in
    /// sync for this DocumentId at the document's current length.
    /// </summary>
    public bool IsInSyncWithVs()
    {
      var handler = myDocumentOperationsHandler as IVsDocumentOperationsHandlerWhidbey;
      return handler != null && myVsDocumentWhidbeyBackToFront.IsInSyncWithVs(DocumentId, GetTextLength());
    }

    public ICollectionEvents<object> GetReadOnlyLockRequests()
    {
      return myReadOnlyLockRequests;
    }

    /// <summary>
    /// Becoming late-bound runs any save queued on an active Visual Studio handler. The documentId
    /// argument is not used.
    /// </summary>
    public void RegisterEarlyBound(RunningDocumentId documentId, bool isEarlyBound)
    {
      IsEarlyBound = isEarlyBound;
      if (isEarlyBound)
        return;

      var handler = myDocumentOperationsHandler as IVsDocumentOperationsHandlerWhidbey;
      handler?.ExecutePendingSave();
    }

    /// <summary>
    /// Ties the text to the current modification stamp, so any later edit makes
    /// SetOperationsHandler ignore it.
    /// </summary>
    public void PreferThisTextOnSettingVSDOH(string expectedText)
    {
      PutData(ourPreferrableTextOnSettingVSDOH, new Tuple<ModificationStamp, string>(LastModificationStamp, expectedText));
    }
  }
}
