// Stand-in for the platform's description of an edit to a document.
namespace JetBrains.DocumentModel
{
  public class DocumentChange
  {
    public DocumentChange(IDocument document)
    {
      Document = document;
    }

    public IDocument Document { get; }
  }
}
