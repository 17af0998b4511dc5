// Stand-in for the platform's text of a document's line, and its offsets by line and column.
using JetBrains.Util.dataStructures.TypedIntrinsics;

namespace JetBrains.DocumentModel
{
  public static class DocumentLineTextEx
  {
    /// <summary>The line's text, without its line break.</summary>
    public static string GetLineText(this IDocument document, Int32<DocLine> line)
    {
      var start = document.GetLineStartOffset(line);
      return document.GetText().Substring(start, document.GetLineEndOffsetNoLineBreak(line) - start);
    }

    public static DocumentOffset GetDocumentOffsetByCoords(this IDocument document, DocumentCoords coords) =>
      new DocumentOffset(document, document.GetOffsetByCoords(coords));

    public static DocumentOffset GetLineStartDocumentOffset(this IDocument document, Int32<DocLine> line) =>
      new DocumentOffset(document, document.GetLineStartOffset(line));

    /// <summary>The offset after the line's line break (the end of the text for the last line).</summary>
    public static DocumentOffset GetLineEndDocumentOffsetWithLineBreak(this IDocument document, Int32<DocLine> line) =>
      (int) line + 1 < (int) document.GetLineCount()
        ? new DocumentOffset(document, document.GetLineStartOffset((Int32<DocLine>) ((int) line + 1)))
        : new DocumentOffset(document, document.GetTextLength());

    public static DocumentOffset GetLineEndDocumentOffsetNoLineBreak(this IDocument document, Int32<DocLine> line) =>
      new DocumentOffset(document, document.GetLineEndOffsetNoLineBreak(line));
  }
}
