// Stand-in for the platform's helpers of documents that have no file: nothing to save or to synchronize with.
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.DocumentModel.Storage
{
  public sealed class EmptyDocumentStorageHelpers : IDocumentStorageHelpers
  {
    public static readonly EmptyDocumentStorageHelpers Default = new EmptyDocumentStorageHelpers();

    public void SaveDocument(IDocument document)
    {
    }

    public void SynchronizeDocumentContentsWithDiskFile(IDocument document, VirtualFileSystemPath path)
    {
    }

    public void MarkReconciledWithExternalVersion(IDocument document, string onlyIfTextOnDiskEquals)
    {
    }

    public void CommitFileSystemTrackerChanges(IDocument document)
    {
    }

    public ISignal<DocumentSavedEventArgs> AfterDocumentSaved { get; } = new Signal<DocumentSavedEventArgs>("EmptyDocumentStorageHelpers.AfterDocumentSaved");
  }
}
