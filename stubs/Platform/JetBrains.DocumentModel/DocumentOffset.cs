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

    /// <summary>No offset of any document.</summary>
    public static readonly DocumentOffset InvalidOffset = new DocumentOffset(null, -1);

    public static DocumentOffset operator +(DocumentOffset offset, int delta) => new DocumentOffset(offset.Document, offset.Offset + delta);

    public static DocumentOffset operator ++(DocumentOffset offset) => offset + 1;

    /// <summary>The characters between the offsets of the same document.</summary>
    public static int operator -(DocumentOffset left, DocumentOffset right) => left.Offset - right.Offset;

    public static bool operator <(DocumentOffset left, DocumentOffset right) => left.Offset < right.Offset;

    public static bool operator >(DocumentOffset left, DocumentOffset right) => left.Offset > right.Offset;

    public static bool operator <=(DocumentOffset left, DocumentOffset right) => left.Offset <= right.Offset;

    public static bool operator >=(DocumentOffset left, DocumentOffset right) => left.Offset >= right.Offset;

    /// <summary>The line and column of the offset in its document.</summary>
    public DocumentCoords ToDocumentCoords() => Document.GetCoordsByOffset(Offset);
  }
}
