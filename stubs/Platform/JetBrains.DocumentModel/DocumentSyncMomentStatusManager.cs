// Stand-in for the platform's status of the moments when documents are in sync with their stores: whether they all
// are, whether one is, and the stamp of the last such moment; changes are told on OnChanged.
using JetBrains.Application.Changes;
using JetBrains.DataFlow;

namespace JetBrains.DocumentModel
{
  public abstract class DocumentSyncMomentStatusManager
  {
    public SimpleSignal OnChanged { get; } = new SimpleSignal("DocumentSyncMomentStatusManager.OnChanged");

    public abstract bool AreAllDocumentsInSyncMoments();

    public abstract bool IsDocumentInSyncMoment(IDocument document);

    public abstract ModificationStamp? GetSyncMomentModificationStamp(IDocument document);
  }
}
