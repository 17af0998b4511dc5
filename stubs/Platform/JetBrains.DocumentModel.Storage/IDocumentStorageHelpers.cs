// Stand-in for the platform's helpers that read and write the files behind documents (a host service, not rebuilt): the parts hand it on, and save documents through it.
namespace JetBrains.DocumentModel.Storage
{
  public interface IDocumentStorageHelpers
  {
    /// <summary>Writes the document's text to its file.</summary>
    void SaveDocument(IDocument document);

    /// <summary>Fired after a document is saved to its file.</summary>
    JetBrains.DataFlow.ISignal<DocumentSavedEventArgs> AfterDocumentSaved { get; }
  }
}
