/*
 * Routes undo-unit handling to the alter service. Opening and closing per-document and global undo
 * units, and recording executed undoable actions, are each sent as an AlterUndoActionRequest. The
 * Using methods send the open request at once and return a disposable that sends the matching
 * close request, so callers must dispose it to balance the pair. Closing long-living undo units
 * runs inside an AlterHacks sync-close scope. Closing a global unit also pumps AlterHacksPump
 * while IsSyncUndoClose is set.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Alter
{
  [ShellComponent(Instantiation.ContainerSyncPrimaryThread)]
  public class VsUndoContextBackendAlter : VsUndoManagerBackend
  {
    #region Private fields

    [NotNull] readonly BackendAlter myBackendAlter;
    [NotNull] readonly AlterHacksPump myAlterPump;
    [NotNull] readonly IRunningDocuments myRunningDocuments;
    static readonly ILogger ourLog = Logger.GetLogger<VsUndoContextBackendAlter>();

    #endregion

    #region ctor

    public VsUndoContextBackendAlter(Lifetime lifetime,
      IUndoManagerBackToFrontInterop interop,
      IRunningDocuments runningDocuments,
      IShellLocks locks,
      [NotNull] BackendAlter backendAlter,
      [NotNull] AlterHacksPump alterPump)
      : base(lifetime, interop, runningDocuments, locks)
    {
      myBackendAlter = backendAlter;
      myRunningDocuments = runningDocuments;
      myAlterPump = alterPump;
    }

    #endregion

    #region Overrides of VsUndoContextBackend

    public override void CloseLongLivingUndoUnits()
    {
      // The base close runs inside the scope returned by SyncCloseUndo, and that scope is disposed
      // whether the base call returns or throws.
      using (AlterHacks.SyncCloseUndo())
      {
        base.CloseLongLivingUndoUnits();
      }
    }

    #endregion

    #region Implementation of IUndoManager

    [MustDisposeResource]
    public override IDisposable UsingUndoUnit(IDocument document, string changeName)
    {
      // The id is looked up once and captured, so the later close request targets the same id as
      // the open request.
      var docId = myRunningDocuments.TryGetRunningDocumentId(document);
      // VS undo mechanism is alive only when the document is opened in editor
      if (docId.IsInvalid())
      {
        ourLog.Error($"Unable to open undo scope for non-running document {document.Moniker}. Undo scopes could be opened only for documents which are already opened in editor.");
        // The empty disposable keeps callers' using blocks valid while sending neither the open
        // nor the close request.
        return Disposable.Empty;
      }

      var request = new AlterUndoActionRequest(changeName, docId, AlterUndoActionRequest.ActionType.OpenLocal);
      myBackendAlter.ExecuteAlterAction("Open per-document undo unit for " + document.Moniker, request);

      return Disposable.CreateAction(() =>
      {
        var request = new AlterUndoActionRequest(changeName, docId, AlterUndoActionRequest.ActionType.CloseLocal);
        myBackendAlter.ExecuteAlterAction("Close per-document undo unit for " + document.Moniker, request);
      });
    }

    [MustDisposeResource]
    public override IDisposable UsingGlobalUndoUnit(IDocument document, string changeName)
    {
      // Unlike the per-document variant, this id is not checked for validity, so both requests are
      // sent even for a document that is not running.
      var docId = myRunningDocuments.TryGetRunningDocumentId(document);
      var request = new AlterUndoActionRequest(changeName, docId, AlterUndoActionRequest.ActionType.OpenGlobal);

      myBackendAlter.ExecuteAlterAction("Open global undo unit for " + document.Moniker, request);

      return Disposable.CreateAction(() =>
      {
        var request = new AlterUndoActionRequest(changeName, docId, AlterUndoActionRequest.ActionType.CloseGlobal);
        myBackendAlter.ExecuteAlterAction("Close global undo unit for " + document.Moniker, request);
        // After the close request is sent, the pump runs only when IsSyncUndoClose is set.
        if (AlterHacks.IsSyncUndoClose)
        {
          myAlterPump.Pump();
        }
      });
    }

    public override void OnActionExecuted(IUndoableActionRecord actionRecord)
    {
      // An action record request carries only the record, with no document id or change name. The
      // record's ToString fills the description.
      var request = new AlterUndoActionRequest(AlterUndoActionRequest.ActionType.ActionRecord, actionRecord);
      myBackendAlter.ExecuteAlterAction(String.Format("Execute undo record {0}", actionRecord), request);
    }

    #endregion
  }
}
