// Stand-in for the platform's offset in a document.
namespace JetBrains.DocumentModel
{
  public readonly struct DocumentOffset
  {
    public DocumentOffset(IDocument document, int offset)
    {
      Document = document;
      Offset = offset;
    }

    public IDocument Document { get; }

    public int Offset { get; }

    public override string ToString() => Offset.ToString();
  }
}
