// Stand-in for the platform's markup of a document: the highlighters on its ranges.
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.Util;

namespace JetBrains.TextControl.DocumentMarkup
{
  public interface IDocumentMarkup
  {
    IHighlighter AddHighlighter(string attributeId, DocumentRange range);

    /// <summary>A highlighter of the range in the layer (the higher drawn over the lower), its user data kept.</summary>
    IHighlighter AddHighlighterRegistered(object key, TextRange range, AreaType areaType, int layer, string attributeId,
      ErrorStripeAttributes errorStripeAttributes = null, object tooltip = null, object gutterMark = null, UserDataWrapper userData = null);

    void RemoveHighlighter(IHighlighter highlighter);

    void RemoveAllHighlighters();

    IEnumerable<IHighlighter> GetHighlightersEnumerable();
  }
}
