// The record of an action that the backend made undoable, sent to the IDE's undo stack: the action's id, the document,
// and whether the action spans documents.
using JetBrains.DocumentModel;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel
{
  public class BackendUndoableActionRecord : IUndoableActionRecord
  {
    public BackendUndoableActionRecord(int actionId, RunningDocumentId documentId, bool isGlobal)
    {
      ActionId = actionId;
      DocumentId = documentId;
      IsGlobal = isGlobal;
    }

    public int ActionId { get; }

    public RunningDocumentId DocumentId { get; }

    public bool IsGlobal { get; }
  }
}
