// Stand-in for the platform's lines of a document: a line ends after its line break ("\r\n", "\n" or "\r"); a text
// that ends with a line break has an empty last line.
using System.Collections.Generic;
using JetBrains.Util.dataStructures.TypedIntrinsics;

namespace JetBrains.DocumentModel
{
  public static class DocumentLinesEx
  {
    /// <summary>The offsets where the lines start.</summary>
    private static List<int> LineStarts(IDocument document)
    {
      var text = document.GetText();
      var starts = new List<int> {0};
      for (var i = 0; i < text.Length; i++)
      {
        if (text[i] == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
          i++;
        if (text[i] == '\n' || text[i] == '\r')
          starts.Add(i + 1);
      }
      return starts;
    }

    public static Int32<DocLine> GetLineCount(this IDocument document) => (Int32<DocLine>) LineStarts(document).Count;

    public static int GetLineStartOffset(this IDocument document, Int32<DocLine> line) => LineStarts(document)[line];

    /// <summary>The offset of the line's end, before its line break.</summary>
    public static int GetLineEndOffsetNoLineBreak(this IDocument document, Int32<DocLine> line)
    {
      var starts = LineStarts(document);
      if (line + 1 >= starts.Count)
        return document.GetTextLength();
      var text = document.GetText();
      var end = starts[line + 1];
      while (end > starts[line] && (text[end - 1] == '\n' || text[end - 1] == '\r'))
        end--;
      return end;
    }

    public static Int32<DocColumn> GetLineLength(this IDocument document, Int32<DocLine> line) =>
      (Int32<DocColumn>) (document.GetLineEndOffsetNoLineBreak(line) - document.GetLineStartOffset(line));

    public static int GetOffsetByCoords(this IDocument document, DocumentCoords coords) => document.GetLineStartOffset(coords.Line) + coords.Column;

    public static DocumentCoords GetCoordsByOffset(this IDocument document, int offset)
    {
      var starts = LineStarts(document);
      var line = starts.BinarySearch(offset);
      if (line < 0)
        line = ~line - 1;
      return new DocumentCoords((Int32<DocLine>) line, (Int32<DocColumn>) (offset - starts[line]));
    }
  }
}
