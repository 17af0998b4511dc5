// Stand-in for the platform's running documents: the documents that owners hold open, each with the id that both
// processes know it by while it runs.
using JetBrains.DataFlow;

namespace JetBrains.DocumentModel
{
  public interface IRunningDocuments
  {
    /// <summary>The running documents with their ids.</summary>
    ICollectionEvents<(IDocument Document, RunningDocumentId Id)> DocumentsWithIds { get; }

    /// <summary>The id of the document while it runs; the invalid id otherwise.</summary>
    RunningDocumentId TryGetRunningDocumentId(IDocument document);

    /// <summary>Null for an id of no running document.</summary>
    IDocument TryFindRunningDocument(RunningDocumentId documentId);

    /// <summary>The owner holds the document open (it runs while any owner does); its id.</summary>
    RunningDocumentId LockDocument(IDocument document, string owner);

    void UnlockDocument(RunningDocumentId documentId, string owner);
  }
}
