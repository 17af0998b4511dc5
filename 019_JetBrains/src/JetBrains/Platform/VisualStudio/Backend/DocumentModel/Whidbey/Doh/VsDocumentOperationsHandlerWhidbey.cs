/*
 * Links one backend VsDocumentWhidbey to the frontend through IVSDOHBackToFront. Outgoing reads
 * and edits go to the frontend: GetText fetches the frontend's text and encoding, and ApplyChange
 * sends ReplaceText. Incoming stream changes are applied to the backend document as external
 * changes under a named command. SynchronizeDocument pulls the frontend text and rewrites the
 * backend document where the two differ. The handler also keeps a one-shot pending-save flag, and
 * SynchronizeTextFromTransitional carries a document over from a transitional handler.
 */
using JetBrains.Annotations;
using JetBrains.Application.Changes;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.Infra;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Storage;
using JetBrains.DocumentModel.Transactions;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Text;
using JetBrains.Util;
using JetBrains.Util.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentChange = JetBrains.DocumentModel.DocumentChange;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh
{
  public class VsDocumentOperationsHandlerWhidbey : IVsDocumentOperationsHandlerWhidbey, IDocumentOperationsHandler
  {
    private static readonly ILogger ourLog = Logger.GetLogger<VsDocumentOperationsHandlerWhidbey>();

    private readonly Lifetime myLifetime;
    private readonly RunningDocumentId myDocumentId;
    private readonly VsDocumentWhidbey myVsDocument;
    private readonly IDocumentStorageHelpers myDocumentStorageHelpers;
    private readonly IVSDOHBackToFront myIvsdohBackToFront;
    private readonly VsUndoContextBackend myCommandProcessor;
    private readonly IShellLocks myLocks;
    /// <summary>
    /// QueueSaveOnMapping sets this flag, and ExecutePendingSave consumes it once.
    /// </summary>
    private bool mySavePending;

    public VsDocumentOperationsHandlerWhidbey(Lifetime lifetime, RunningDocumentId runningDocumentId, VsDocumentWhidbey document, IDocumentStorageHelpers documentStorageHelpers, IVSDOHBackToFront ivsdohBackToFront, VsUndoContextBackend commandProcessor, IShellLocks locks)
    {
      myLifetime = lifetime;
      myDocumentId = runningDocumentId;
      myVsDocument = document;
      myDocumentStorageHelpers = documentStorageHelpers;
      myIvsdohBackToFront = ivsdohBackToFront;
      myCommandProcessor = commandProcessor;
      myLocks = locks;
    }

    /// <summary>
    /// This is null when the frontend's monikers have no entry for this document id.
    /// </summary>
    [CanBeNull]
    public string Moniker => myIvsdohBackToFront.Monikers.TryGetValue(myDocumentId);

    #region OperationHandlerBase

    public bool ContainsReadOnlyRegions()
    {
      return myIvsdohBackToFront.ContainsReadOnlyRegions(myDocumentId);
    }

    /// <summary>
    /// The text and encoding come from the frontend over the protocol, not from the backend buffer;
    /// compare GetDocumentText below.
    /// </summary>
    public string GetText(out Encoding encoding)
    {
      var (text, itsEncoding) = myIvsdohBackToFront.GetText(myDocumentId);
      encoding = itsEncoding;
      return text;
    }

    #endregion


    #region OptimizedOperationsHandler

    /// <summary>
    /// The undo context is notified before the replace is sent, so it sees the document before its
    /// frontend buffer changes.
    /// </summary>
    public void ApplyChange(DocumentChange change)
    {
      myCommandProcessor.NotifyBeforeTextBufferChange(change.Document);

      myIvsdohBackToFront.ReplaceText(myDocumentId, change.OldExtent, change.NewText);
    }

    #endregion

    #region Incoming callbacks from the VSDoh

    /// <summary>
    /// This uses the frontend's stampNew as the new stamp, whereas AlterDocumentChangeExecutor
    /// generates TimeStamp.NextValue.
    /// </summary>
    public void InvokeOnChangeStreamText(int oldrangeStartOffset, int oldrangeLength, string textNew, TextModificationSide notSpecified, ModificationStamp stampNew, string commandName)
    {
      // DOH should be handled in a write lock scope
      myCommandProcessor.CommandProcessor.WithCommand(commandName, () =>
      {
        // The check against readonlyness is not done at this point.
        var change = new DocumentChange(myVsDocument, oldrangeStartOffset, oldrangeLength, textNew,
          myVsDocument.LastModificationStamp, notSpecified);

        // RIDER-83169 VS sends document change notifications with modification stamp not ticking. In this case, the document may be modified with
        // an old snapshot of the document. Ideally we should fix this, but we don't have the capacity, so should just cover this case with a workaround
        // for the case when this document change is originating from internal producer.
        myVsDocument.ExpectCallbacksFromUnderlyingStore(() => myVsDocument.HandleExternalChange(change, stampNew));
      });
    }

    #endregion

    public void SynchronizeDocument(bool reconcile)
    {
      // The frontend text is read first and serves as the reference for reconciling and for the
      // comparison below.
      var text = ((IDocumentOperationsHandler)this).GetText(out _);

      // Queued stream changes for this id are cleared on the frontend side after the full text has
      // been read.
      myIvsdohBackToFront.ClearPendingStreamChanges(myDocumentId);

      if (reconcile)
        myDocumentStorageHelpers.MarkReconciledWithExternalVersion(myVsDocument, text);

      var documentText = myVsDocument.GetText();

      // String != compares ordinally, so any character difference leads to a rewrite.
      if (documentText != text)
      {
        // The change replaces the whole backend text; GetOptimizedChange then narrows it against
        // the current text to the span that differs.
        var documentChange = new DocumentChange(myVsDocument, 0, myVsDocument.GetTextLength(), text, myVsDocument.LastModificationStamp, TextModificationSide.NotSpecified);
        documentChange = DocumentTransactionUtil.GetOptimizedChange(documentChange, documentText);
        // VsTAD stabilized document on reopen, `MarkAsReconciled` doesn't anymore, since some time ago.
        myVsDocument.ExpectCallbacksFromUnderlyingStore(() => myVsDocument.HandleInternalDocumentChange(documentChange, TimeStamp.NextValue));
      }
    }

    public void MarkReconciledWithExternalVersion(string onlyIfTextOnDiskEquals)
    {
      myDocumentStorageHelpers.MarkReconciledWithExternalVersion(myVsDocument, onlyIfTextOnDiskEquals);
    }

    public void CommitFileSystemTrackerChanges()
    {
      // The commit runs under a read lock, either right away or queued. It is bound to this
      // handler's lifetime, so a queued commit whose lifetime has ended is not guaranteed to run.
      myLocks.ExecuteOrQueueReadLock(myLifetime, "DocumentOperationHandlers.OnFileChanged", () => myDocumentStorageHelpers.CommitFileSystemTrackerChanges(myVsDocument));
    }

    /// <summary>
    /// These three read the backend document itself, unlike GetText, which asks the frontend.
    /// </summary>
    public int GetBufferLength() => myVsDocument.Buffer.Length;
    public string GetDocumentText() => myVsDocument.GetText();
    public string GetDocumentText(TextRange range) => myVsDocument.GetText(range);

    public void RegisterTextBufferChangingValue(bool b)
    {
      myVsDocument.TextBufferChanging.Value = b;
    }
    public void QueueSaveOnMapping()
    {
      mySavePending = true;
    }

    /// <summary>
    /// The flag is cleared before saving, so a save that throws is not retried by a later call.
    /// </summary>
    public void ExecutePendingSave()
    {
      if (!mySavePending) return;

      mySavePending = false;
      myDocumentStorageHelpers.SaveDocument(myVsDocument);
    }

    /// <summary>
    /// Brings the frontend buffer to the transitional handler's text when the two differ. Under the
    /// write lock, the backend document is first set to the frontend text. Then either the recorded
    /// changes or one whole replacement is sent through ApplyChange. If the frontend text still
    /// differs after that, a full replacement follows, and finally the transitional encoding is
    /// copied.
    /// </summary>
    public void SynchronizeTextFromTransitional(VsDocumentWhidbey document, TransitionalDocumentOperationsHandler transitionalDoh, IEnumerable<DocumentChange> changes, string moniker)
    {
      var currentText = ((IDocumentOperationsHandler) this).GetText(out _);
      var expectedText = transitionalDoh.GetText(out _);
      if (currentText != expectedText)
      {
        document.ExpectCallbacksFromUnderlyingStore(() =>
        {
          using (myLocks.UsingWriteLock())
          {
            try
            {
              // The finally block below resets this flag, so an exception cannot leave it set.
              document.myOnlyApplyDocumentChangeToTheOwnTextBuffer = true;
              // text is reverted to the state as it was when the document was loaded
              document.HandleExternalChange(new DocumentChange(document, 0, document.GetTextLength(), currentText,
                document.LastModificationStamp, TextModificationSide.NotSpecified));

              // text is updated with all the changes, that were made by now
              var changesToApply = currentText == transitionalDoh.OriginalText
                ? changes
                : new[]
                {
                  new DocumentChange(document, 0, currentText.Length, expectedText, document.LastModificationStamp,
                    TextModificationSide.NotSpecified)
                };

              // Each change runs inside Logger.Catch, so one change that throws does not stop the
              // rest. Replay happens only when the frontend text equals the transitional
              // OriginalText. For example, with "abc" on both sides the recorded edits are
              // replayed; otherwise the single change replaces 0..currentText.Length with
              // expectedText.
              foreach (var documentChange in changesToApply)
                Logger.Catch(() => ApplyChange(documentChange));
            }
            finally
            {
              document.myOnlyApplyDocumentChangeToTheOwnTextBuffer = false;
            }

            // but it can still differ, because user could missed changed state, that happened after the reupdate
            currentText = ((IDocumentOperationsHandler)this).GetText(out _);
            // This fallback replaces the whole frontend text, with its length taken from the
            // freshly read text.
            if (currentText != expectedText)
            {
              ourLog.Warn(
                $"TransDOH -> VSDOH failed to incrementally update text of {moniker}. Changing all document text");
              var documentChange = new DocumentChange(document, 0, currentText.Length,
                expectedText, document.LastModificationStamp,
                TextModificationSide.NotSpecified);
              Logger.Catch(() => ApplyChange(documentChange));
            }

            // A null transitional encoding leaves the document's encoding unchanged.
            if (transitionalDoh.Encoding != null)
              document.Encoding = transitionalDoh.Encoding;
          }
        });
      }
    }
  }
}
