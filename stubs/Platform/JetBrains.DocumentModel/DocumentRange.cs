// Stand-in for the platform's range of offsets in a document; a range of no document is invalid.
using JetBrains.Util;

namespace JetBrains.DocumentModel
{
  public readonly struct DocumentRange
  {
    public DocumentRange(IDocument document, TextRange textRange)
    {
      Document = document;
      TextRange = textRange;
    }

    /// <summary>The empty range at the offset.</summary>
    public DocumentRange(DocumentOffset offset) : this(offset.Document, new TextRange(offset.Offset, offset.Offset))
    {
    }

    /// <summary>The range between the offsets of the same document.</summary>
    public DocumentRange(DocumentOffset start, DocumentOffset end) : this(start.Document, new TextRange(start.Offset, end.Offset))
    {
    }

    public DocumentRange(ref DocumentOffset start, ref DocumentOffset end) : this(start, end)
    {
    }

    public static readonly DocumentRange InvalidRange = new DocumentRange(null, TextRange.InvalidRange);

    public IDocument Document { get; }

    public TextRange TextRange { get; }

    public DocumentOffset StartOffset => new DocumentOffset(Document, TextRange.StartOffset);

    public DocumentOffset EndOffset => new DocumentOffset(Document, TextRange.EndOffset);

    /// <summary>Whether the range holds no character.</summary>
    public bool IsEmpty => TextRange.Length == 0;

    public bool IsValid() => Document != null && TextRange.StartOffset >= 0 && TextRange.StartOffset <= TextRange.EndOffset;

    /// <summary>Whether the other range is of the same document and within this one.</summary>
    public bool Contains(ref DocumentRange other) =>
      Document == other.Document && TextRange.StartOffset <= other.TextRange.StartOffset && other.TextRange.EndOffset <= TextRange.EndOffset;

    public override string ToString() => TextRange.ToString();
  }
}
