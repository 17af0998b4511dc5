/*
 * Handles document operations for a backend document. Each edit becomes an alter request sent
 * through BackendAlter, and text and read-only queries go to the IVSDOHBackToFront interop, keyed
 * by the running document id. ApplyChange first notifies the undo backend, then either resets the
 * whole document during initial sync or sends the change and mirrors it into the local document. A
 * save requested through QueueSaveOnMapping is held by a flag until ExecutePendingSave runs.
 * SynchronizeTextFromTransitional bundles changes gathered by an earlier handler into one reset
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application.Changes;
using JetBrains.Application.Infra;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.DocumentModel.Storage;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.AlterRequests;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Alter
{
  public class VsDOHBackendAlter : IVsDocumentOperationsHandlerWhidbey, IDocumentOperationsHandler
  {
    [NotNull] readonly Lifetime myLifetime;
    readonly RunningDocumentId myDocumentId;
    readonly VsDocumentWhidbey myDocument;
    readonly IDocumentStorageHelpers myDocumentStorageHelpers;
    readonly IVSDOHBackToFront myIvsdohBackToFront;
    readonly IShellLocks myLocks;
    readonly BackendAlter myAlter;
    readonly VsUndoContextBackend myVSUndoContextBackend;

    /// <summary>
    /// QueueSaveOnMapping sets this flag and ExecutePendingSave clears it, so several queue calls
    /// between two executions lead to a single save.
    /// </summary>
    bool mySavePending;

    public VsDOHBackendAlter(Lifetime lifetime, RunningDocumentId runningDocumentId, VsDocumentWhidbey document,
      IDocumentStorageHelpers documentStorageHelpers, IVSDOHBackToFront ivsdohBackToFront, IShellLocks locks,
      BackendAlter alter, InprocessAlterScheduler inprocessAlterScheduler,
      VsUndoContextBackend vsUndoContextBackend)
    {
      myLifetime = lifetime;

      myDocumentId = runningDocumentId;
      myDocument = document;
      myDocumentStorageHelpers = documentStorageHelpers;
      myIvsdohBackToFront = ivsdohBackToFront;
      myLocks = locks;
      myAlter = alter;
      InprocessAlterScheduler = inprocessAlterScheduler;
      myVSUndoContextBackend = vsUndoContextBackend;
    }

    public InprocessAlterScheduler InprocessAlterScheduler { get; }

    /// <summary>
    /// Looked up in the front end's moniker map on each access rather than stored here.
    /// </summary>
    public string Moniker => myIvsdohBackToFront.Monikers.TryGetValue(myDocumentId);

    public bool ContainsReadOnlyRegions()
    {
      return myIvsdohBackToFront.ContainsReadOnlyRegions(myDocumentId);
    }

    public string GetText(out Encoding encoding)
    {
      // The interop returns the text and the encoding as a pair, and the encoding goes out through
      // the out parameter.
      var result = myIvsdohBackToFront.GetText(myDocumentId);
      encoding = result.Item2;
      return result.Item1;
    }

    void IDocumentOperationsHandler.ApplyChange([NotNull] DocumentChange change)
    {
      // The undo backend is notified before any request is sent, on both the reset path and the
      // normal change path.
      myVSUndoContextBackend.NotifyBeforeTextBufferChange(change.Document);

      // During initial document sync the change itself is not sent. Instead the whole current text
      // goes out as a reset request with the flag true, and the local document is not updated on
      // this path.
      if (AlterHacks.InDocumentInitialSnc)
      {
        var resetRequest = new AlterDocumentResetRequest(myDocument.GetText(), true, myDocumentId);

        myAlter.Commit("Reset document (initial document sync)", resetRequest);
        return;
      }

      // When the change carries no old text, it is read from the old extent. This works because
      // the local document still holds the old content at this point.
      var oldText = change.OldText ?? myDocument.GetText(change.OldExtent);
      // Length after the edit: a buffer of 100 where 5 characters replace 2 gives 103.
      var newLength = myDocument.Buffer.Length + change.NewLength - change.OldLength;
      var alterRequest = new AlterDocumentRequest(myDocumentId, change.OldExtent, oldText, change.NewText, newLength,
        change.ModificationSide);

      // The request is committed before the local document applies the same change. That
      // application happens inside ExpectCallbacksFromUnderlyingStore, with a fresh timestamp.
      myAlter.Commit("Apply change in document", alterRequest);
      myDocument.ExpectCallbacksFromUnderlyingStore(() =>
        myDocument.HandleExternalChange(change, TimeStamp.NextValue));

      // When extreme tracing is on, the full text after the change is logged.
      if (AlterDocumentRequestEx.ExtremeTracing)
        ourLog.Trace("Backend document after change: {0}{1}", Environment.NewLine, myDocument.GetText());
    }

    public void InvokeOnChangeStreamText(int oldrangeStartOffset, int oldrangeLength, string textNew,
      TextModificationSide notSpecified, ModificationStamp stampNew, string commandName)
    {
      throw new NotSupportedException("This method is intentionally not implemented");
    }

    public void SynchronizeDocument(bool reconcile)
    {
      // Unlike the initial-sync reset, this reset passes false and goes through ExecuteAlterAction
      // rather than Commit.
      var resetRequest = new AlterDocumentResetRequest(myDocument.GetText(), false, myDocumentId);
      myAlter.ExecuteAlterAction("Synchronize document initiated from backend", resetRequest);
    }

    public void MarkReconciledWithExternalVersion(string onlyIfTextOnDiskEquals)
    {
      myDocumentStorageHelpers.MarkReconciledWithExternalVersion(myDocument, onlyIfTextOnDiskEquals);
    }

    public void CommitFileSystemTrackerChanges()
    {
      // Runs under the read lock for the handler's lifetime, either at once or queued, so it may
      // complete after this call returns.
      myLocks.ExecuteOrQueueReadLock(myLifetime, "DocumentOperationHandlers.OnFileChanged",
        () => myDocumentStorageHelpers.CommitFileSystemTrackerChanges(myDocument));
    }

    public int GetBufferLength() => myDocument.Buffer.Length;

    public string GetDocumentText() => myDocument.GetText();

    public string GetDocumentText(TextRange range) => myDocument.GetText(range);

    public void RegisterTextBufferChangingValue(bool b)
    {
      myDocument.TextBufferChanging.Value = b;
    }

    public void QueueSaveOnMapping() => mySavePending = true;

    public void ExecutePendingSave()
    {
      // Returns at once when no save is queued. The flag is cleared before saving, so a save that
      // throws is not retried by the next call.
      if (!mySavePending) return;
      mySavePending = false;
      myDocumentStorageHelpers.SaveDocument(myDocument);
    }

    public void SynchronizeTextFromTransitional(VsDocumentWhidbey document,
      TransitionalDocumentOperationsHandler transitionalDoh, IEnumerable<DocumentChange> changes, string moniker)
    {
      myVSUndoContextBackend.NotifyBeforeTextBufferChange(document);

      // Each collected change becomes an alter request. All of them travel inside one reset
      // request, together with the document's current text, and are committed once.
      var alterRequests = new List<AlterDocumentRequest>(changes.Select(dc =>
        AlterDocumentRequestEx.FromDocumentChange(document.DocumentId, dc)));
      var resetRequest = new AlterDocumentResetRequest(document.GetText(), true, document.DocumentId, alterRequests);
      myAlter.Commit("Reset request on attaching real DOH", resetRequest);
    }

    static readonly ILogger ourLog = Logger.GetLogger<VsDOHBackendAlter>();
  }
}
