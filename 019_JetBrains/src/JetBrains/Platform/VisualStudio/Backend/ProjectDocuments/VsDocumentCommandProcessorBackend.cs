/*
 * Extends the document command processor so that undoable actions coming from the frontend are
 * also reported to the Visual Studio undo backend. The base class executes each action first, and
 * then the running document is looked up by its id. If the id is unknown, the failure is logged
 * and the undo backend is not told. Otherwise the undo context is notified before the undo manager
 * records the action.
 */
using JetBrains.Application;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.I18n;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.CommandProcessing;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.DocumentModel;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments
{
  [ShellComponent]
  public class VsDocumentCommandProcessorBackend : DocumentCommandProcessor
  {
    private static readonly ILogger ourLog = Logger.GetLogger<VsDocumentCommandProcessorBackend>();
    private readonly IRunningDocuments myRunningDocuments;
    private readonly VsUndoManagerBackend myVSUndoManagerBackend;
    private readonly VsUndoContextBackend myVSUndoContextBackend;

    public VsDocumentCommandProcessorBackend(
      Lifetime lifetime,
      ICommandProcessor commandProcessor,
      IRunningDocuments runningDocuments,
      VsUndoManagerBackend vsUndoManagerBackend,
      VsUndoContextBackend vsUndoContextBackend,
      IThreading threading)
      : base(lifetime, commandProcessor, threading)
    {
      myRunningDocuments = runningDocuments;
      myVSUndoManagerBackend = vsUndoManagerBackend;
      myVSUndoContextBackend = vsUndoContextBackend;
    }

    public override void ExecuteFrontendUndoableAction(IUndoableActionRecord actionRecord)
    {
      // The base call comes first, so the action is applied even when the document lookup below
      // fails.
      base.ExecuteFrontendUndoableAction(actionRecord);

      var doc = myRunningDocuments.TryFindRunningDocument(actionRecord.DocumentId);
      if (doc == null)
      {
        Logger.Fail($"There is not document found for running document id={actionRecord.DocumentId}");
        return;
      }

      // The undo context hears about the document before the undo manager receives the action, and
      // that order is kept here.
      myVSUndoContextBackend.NotifyBeforeUndoHandlersAdded(doc);
      myVSUndoManagerBackend.OnActionExecuted(actionRecord);
    }
  }
}
