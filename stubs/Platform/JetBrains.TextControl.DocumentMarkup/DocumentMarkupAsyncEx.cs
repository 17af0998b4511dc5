// Stand-in for the platform's removal of a highlighter from a document's markup as a task: removed at once here.
using System.Threading.Tasks;

namespace JetBrains.TextControl.DocumentMarkup
{
  public static class DocumentMarkupAsyncEx
  {
    public static Task RemoveHighlighterAsync(this IDocumentMarkup markup, IHighlighter highlighter)
    {
      markup.RemoveHighlighter(highlighter);
      return Task.CompletedTask;
    }
  }
}
