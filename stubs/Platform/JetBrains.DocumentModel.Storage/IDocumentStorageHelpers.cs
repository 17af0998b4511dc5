// Stand-in for the platform's helpers that read and write the files behind documents: documents saved to their files
// and synchronized with them.
namespace JetBrains.DocumentModel.Storage
{
  public interface IDocumentStorageHelpers
  {
    /// <summary>Writes the document's text to its file.</summary>
    void SaveDocument(IDocument document);

    /// <summary>The document takes the text of the file, when it differs.</summary>
    void SynchronizeDocumentContentsWithDiskFile(IDocument document, JetBrains.Util.VirtualFileSystemPath path);

    /// <summary>The document's text counts as the file's, when the file's text is the one given.</summary>
    void MarkReconciledWithExternalVersion(IDocument document, string onlyIfTextOnDiskEquals);

    /// <summary>The document takes the changes of its file that the file system tracker reported.</summary>
    void CommitFileSystemTrackerChanges(IDocument document);

    /// <summary>Fired after a document is saved to its file.</summary>
    JetBrains.DataFlow.ISignal<DocumentSavedEventArgs> AfterDocumentSaved { get; }
  }
}
