// Stand-in for the language engine's text and place of a range of nodes: from its first node's start to its last node's
// end.
using System.Text;
using JetBrains.DocumentModel;

namespace JetBrains.MelbeTra.Psi.Tree
{
  public static class TreeRangeTextEx
  {
    public static StringBuilder GetText(this TreeRange range)
    {
      var text = new StringBuilder();
      if (range.IsEmpty)
        return text;
      var document = range.GetDocumentRange();
      if (document.IsValid())
        return text.Append(document.Document.GetText().Substring(document.TextRange.StartOffset, document.TextRange.Length));
      // Without a document range, this stub joins only the first and last nodes' text, unlike the
      // product, which includes every node between.
      text.Append(range.First.GetText());
      if (range.Last != range.First)
        text.Append(range.Last.GetText());
      return text;
    }

    public static DocumentRange GetDocumentRange(this TreeRange range)
    {
      if (range.IsEmpty)
        return DocumentRange.InvalidRange;
      var first = range.First.GetDocumentRange();
      var last = range.Last.GetDocumentRange();
      return first.IsValid() && last.IsValid() && first.Document == last.Document
        ? new DocumentRange(first.StartOffset, last.EndOffset)
        : DocumentRange.InvalidRange;
    }

    public static bool IsValid(this TreeRange range) => !range.IsEmpty && range.First.IsValid() && range.Last.IsValid();
  }
}
