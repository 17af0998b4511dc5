/*
 * Makes the backend document match a full text sent by the frontend. If the texts are already
 * equal, nothing happens. If the request prefers the backend, the backend answers with its own
 * text in a new reset request that has the flag set. Otherwise the new text becomes a
 * whole-document change that is passed to AlterDocumentChangeExecutor, so it is applied and
 * length-checked the same way as an ordinary change.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.Platform.VisualStudio.Backend.Shell;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.Util.Logging;
using static System.StringComparer;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Alter
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class AlterDocumentResetExecutor : TypedBackendAlterExecutor<AlterDocumentResetRequest>
  {
    private static readonly ILogger ourLog = Logger.GetLogger<AlterDocumentResetExecutor>();

    private readonly IRunningDocuments myRunningDocuments;
    private readonly AlterDocumentChangeExecutor myDocumentChangeExecutor;

    public AlterDocumentResetExecutor(IRunningDocuments runningDocuments, AlterDocumentChangeExecutor documentChangeExecutor)
    {
      myRunningDocuments = runningDocuments;
      myDocumentChangeExecutor = documentChangeExecutor;
    }
    
    public override void Do(BackendAlter alter, AlterDocumentResetRequest req)
    {
      // Unlike the change executor, which logs and returns, this executor throws through NotNull
      // when the document id has no running document.
      var doc = (DocumentBase) myRunningDocuments.TryFindRunningDocument(req.DocumentId).NotNull("Document from provided running DocumentId was not found");

      // The comparison is ordinal, character by character, so any difference at all, including one
      // in case, counts as a desync.
      if (Ordinal.Equals(doc.GetText(), req.Text))
      {
        ourLog.Verbose($"Backend and frontend documents already synchronized (docId: {req.DocumentId})");
        return;
      }
      if (req.PreferBackend)
      {
        ourLog.Verbose(
          $"Backend rejected document reset request because content are differ. Sending new reset request back to frontend ((id:{req.DocumentId}, backend length: {doc.Buffer.Length}, frontend length: {req.Text?.Length})");
        // The reply carries the backend text and true, so the receiver is told the backend side is
        // preferred.
        alter.Commit("Rejected reset request", new AlterDocumentResetRequest(doc.GetText(), true, req.DocumentId));
      }
      else
      {
        ourLog.Verbose(
          $"Applying document reset request to the backend document (id:{req.DocumentId}, backend length: {doc.Buffer.Length}, frontend length: {req.Text.Length})");
        // The change spans the whole DocumentRange and passes req.Text.Length as the expected
        // length, so the change executor checks against it. For example, backend "abc" and
        // frontend "abXc" give range 0..3 with an expected length of 4. Optimize(0) is applied
        // before the request is handed on.
        var change = new AlterDocumentRequest(req.DocumentId, doc.DocumentRange, doc.GetText(), req.Text, req.Text.Length, TextModificationSide.NotSpecified).Optimize(0);
        myDocumentChangeExecutor.Do(alter, change);
      }
    }
  }
}
