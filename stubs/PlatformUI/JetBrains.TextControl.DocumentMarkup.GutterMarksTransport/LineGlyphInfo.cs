// Stand-in for the platform's gutter mark of a line, as the backend answers: the line's request, the mark's id and icon.
using JetBrains.UI.Icons;

namespace JetBrains.TextControl.DocumentMarkup.GutterMarksTransport
{
  public readonly struct LineGlyphInfo
  {
    public LineGlyphInfo(LineRequest lineRequest, string gutterMarkId, IconId glyphIcon)
    {
      LineRequest = lineRequest;
      GutterMarkId = gutterMarkId;
      GlyphIcon = glyphIcon;
    }

    public LineRequest LineRequest { get; }

    public string GutterMarkId { get; }

    public IconId GlyphIcon { get; }
  }
}
