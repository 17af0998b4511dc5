// Stand-in for the platform's access to a document's text: read it whole, replace a range of it.
using JetBrains.Util;

namespace JetBrains.DocumentModel
{
  public static class DocumentTextEx
  {
    public static string GetText(this IDocument document)
    {
      var chars = new char[document.Buffer.Length];
      document.Buffer.CopyTo(0, chars, 0, chars.Length);
      return new string(chars);
    }

    public static int GetTextLength(this IDocument document) => document.Buffer.Length;

    /// <summary>The range of the whole text.</summary>
    public static TextRange GetDocumentRange(this IDocument document) => new TextRange(0, document.Buffer.Length);

    /// <summary>The offset of the text's end.</summary>
    public static DocOffset GetMaxOffset(this IDocument document) => (DocOffset) document.GetTextLength();

    public static void InsertText(this IDocument document, DocumentOffset offset, string text) => document.InsertText(offset.Offset, text);

    public static void ReplaceText(this IDocument document, TextRange range, string text)
    {
      var old = document.GetText();
      document.SetText(old.Substring(0, range.StartOffset) + text + old.Substring(range.EndOffset));
    }
  }
}
