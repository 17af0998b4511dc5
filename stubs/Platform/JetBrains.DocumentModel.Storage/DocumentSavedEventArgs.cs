// Stand-in for the platform's report that a document was saved to its file.
namespace JetBrains.DocumentModel.Storage
{
  public sealed class DocumentSavedEventArgs
  {
    public DocumentSavedEventArgs(IDocument document)
    {
      Document = document;
    }

    public IDocument Document { get; }
  }
}
