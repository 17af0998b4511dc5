/*
 * Applies a text change sent by the frontend to the backend's running document, then compares the
 * document length with the length the frontend reported. A request for a document that is no
 * longer running is logged and dropped. A length mismatch makes the executor commit a reset
 * request, through the same alter, that carries the full backend text back to the frontend.
 */
using JetBrains.Application;
using JetBrains.Application.Infra;
using JetBrains.Application.Parts;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Platform.VisualStudio.Backend.Shell;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Alter
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class AlterDocumentChangeExecutor : TypedBackendAlterExecutor<AlterDocumentRequest>
  {
    private static readonly ILogger ourLog = Logger.GetLogger<AlterDocumentChangeExecutor>();

    private readonly IRunningDocuments myRunningDocuments;

    public AlterDocumentChangeExecutor(IRunningDocuments runningDocuments) => myRunningDocuments = runningDocuments;

    public override void Do(BackendAlter alter, AlterDocumentRequest req)
    {    
      // The lookup can return null, so the null branch below has to come before any use of the
      // document.
      var doc = myRunningDocuments.TryFindRunningDocument(req.DocumentId);
 
      if (doc == null)
      {
        ourLog.Warn(
          $"There is no running document for id {req.DocumentId}. Unable to apply change {req}, probably we already detached from text control and released the document.");
        return;
      }

      // The cast expects every running document to derive from DocumentBase; any other
      // implementation throws here.
      var docBase = (DocumentBase) doc;      
      // The change is stamped with the document's current modification stamp, so it is applied
      // against the text as it is now.
      var change= new DocumentChange(doc, req.OldRange.StartOffset, req.OldRange.Length, req.NewText, doc.LastModificationStamp,
        req.Side);       

      using (AlterHacks.SuppressCaretMovementOnDocumentChange())
      {
        // HandleExternalChange runs inside ExpectCallbacksFromUnderlyingStore and gets a fresh
        // TimeStamp.NextValue as its new stamp.
        docBase.ExpectCallbacksFromUnderlyingStore(() =>docBase.HandleExternalChange(change, TimeStamp.NextValue));
      }

      // A reported length of 0 turns the check off. For example, a frontend length of 120 and a
      // backend length of 118 trigger the reset, while a reported length of 0 never does.
      if (req.DocumentLength != 0 && doc.GetTextLength() != req.DocumentLength)
      {
        ourLog.Error(
          $"Unexpected document desync after applying document change, lengths are diffrerent: docId={req.DocumentId} backend={doc.GetTextLength()}, frontend={req.DocumentLength}. " +
          "Sending additional document reset request to the frontend to force a synchronization, preferred side = frontend.");
        // The false flag is the preference that the log message calls "preferred side = frontend".
        alter.Commit("Reset document with preferred side = frontend", new AlterDocumentResetRequest(doc.GetText(), false, req.DocumentId));
      }
    }
  }
}
