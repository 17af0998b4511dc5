using System.Windows;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Util.Media;

namespace JetBrains.Standalone.TextControl.TextControl.GutterMarks
{
  internal partial class SyntaxEditorGutterMarginView
  {
    /// <summary>The arranged glyph under the point, if any.</summary>
    private bool HitTestGlyphs(Point point, out ArrangedGlyph glyph)
    {
      foreach (var arranged in myArrangedGlyphs)
      {
        if (arranged.Bounds.Contains(point))
        {
          glyph = arranged;
          return true;
        }
      }
      glyph = default;
      return false;
    }

    /// <summary>
    /// A glyph's place beside the line: the margin stands beside the view's text area from its top, so the line's top is
    /// the margin's; the glyph is centred on the line's height. The transform of the text area to the margin is kept
    /// for the next lines (none is needed while the two share their top).
    /// </summary>
    private JetRect GetLocalCoordinateMatchingLine(ITextViewLine viewLine, ref GeneralTransform bottomTransform)
    {
      var bounds = viewLine.Bounds;
      var top = bounds.Top + (bounds.Height - StandardGlyphSize.Height) / 2;
      return new JetRect(0, top, StandardGlyphSize.Width, StandardGlyphSize.Height);
    }
  }
}
