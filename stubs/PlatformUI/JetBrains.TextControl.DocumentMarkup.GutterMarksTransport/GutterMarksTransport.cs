// Stand-in for the platform's transport of a text control's gutter marks between the IDE's side and the backend: the
// sessions of lines that the IDE's side asks the marks of, the clicks on a mark, and the calls for a mark's tooltip and
// for the rectangle a popup of a mark is anchored to; kept in the text control's transport under its id.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl.DocumentMarkup.GutterMarksTransport
{
  public class GutterMarksTransport
  {
    public static readonly PropertyId<GutterMarksTransport> PropertyBagId = PropertyId.Create<GutterMarksTransport>("GutterMarksTransport");

    public ICollectionEvents<GutterMarksInLinesSession> BwdGutterMarksInLinesSessions { get; } =
      new CollectionEvents<GutterMarksInLinesSession>("GutterMarksTransport.BwdGutterMarksInLinesSessions");

    /// <summary>A mark clicked on the IDE's side.</summary>
    public Signal<LineGlyphInfo> BwdGlyphClicked { get; } = new Signal<LineGlyphInfo>("GutterMarksTransport.BwdGlyphClicked");

    /// <summary>The tooltip of a mark, as the backend answers.</summary>
    public GutterMarksCall<LineGlyphInfo, string> FwdGetGlyphTooltip { get; } = new GutterMarksCall<LineGlyphInfo, string>();

    /// <summary>The rectangle of the mark at a document's offset (with its id, and whether the keyboard asks), as the
    /// IDE's side answers; null when the mark is not in view.</summary>
    public GutterMarksCall<(int DocOffset, string GutterMarkId, bool ByKeyboard), JetBrains.Platform.RdFramework.Serialization.RdAnchoringRect>
      FwdTmpTryGetGutterMarkAnchoringRect { get; } =
      new GutterMarksCall<(int, string, bool), JetBrains.Platform.RdFramework.Serialization.RdAnchoringRect>();
  }
}
