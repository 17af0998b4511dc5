// Stand-in for the platform's markup of a document: the highlighters on its ranges.
using System.Collections.Generic;
using JetBrains.DocumentModel;

namespace JetBrains.TextControl.DocumentMarkup
{
  public interface IDocumentMarkup
  {
    IHighlighter AddHighlighter(string attributeId, DocumentRange range);

    void RemoveAllHighlighters();

    IEnumerable<IHighlighter> GetHighlightersEnumerable();
  }
}
