// Stand-in for the platform's description of a highlighter to add: its registered attributes' id, range, area, layer
// and the data it carries; the highlighter it adds to a document's markup.
using JetBrains.DocumentModel;

namespace JetBrains.TextControl.DocumentMarkup
{
  public sealed class HighlightInfo
  {
    public HighlightInfo(string attributeId, DocumentRange range, AreaType areaType, int layer, UserDataWrapper userData = null)
    {
      AttributeId = attributeId;
      Range = range;
      AreaType = areaType;
      Layer = layer;
      UserData = userData;
    }

    public string AttributeId { get; }
    public DocumentRange Range { get; }
    public AreaType AreaType { get; }
    public int Layer { get; }
    public UserDataWrapper UserData { get; }
    public DocumentRange DocumentRange => Range;

    public IHighlighter CreateHighlighter(IDocumentMarkup markup) =>
      markup.AddHighlighterRegistered(this, Range.TextRange, AreaType, Layer, AttributeId, userData: UserData);
  }
}
