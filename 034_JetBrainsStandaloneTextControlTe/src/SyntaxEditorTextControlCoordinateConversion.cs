/*
 * Maps positions between JetBrains text control coordinates, document coordinates, the Actipro
 * editor view and the screen. Text control line/column and document line/column are treated as
 * identical, so those conversions only copy numbers. Offset conversions chain these copies with
 * base-class offset helpers. Canvas rectangles come from the character bounds of the Actipro view
 * line holding the position. Screen conversions pass points through the text control's
 * ControlToScreen and ScreenToControl.
 */
using System;
using System.Drawing;
using System.Windows;
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Annotations;
using JetBrains.Application.UI.CrossFramework;
using JetBrains.DocumentModel;
using JetBrains.TextControl;
using JetBrains.TextControl.Coords;
using JetBrains.TextControl.Graphics;
using JetBrains.Util;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using Point = System.Drawing.Point;
using Rect = JetBrains.TextControl.Graphics.Rect;

namespace JetBrains.Standalone.TextControl.TextControl
{
  internal sealed partial class SyntaxEditorTextControlCoordinateConversion : TextControlCoordinateConversionCore
  {
    [NotNull]
    private readonly SyntaxEditorTextControl myTextControl;

    public SyntaxEditorTextControlCoordinateConversion([NotNull] SyntaxEditorTextControl textcontrol)
      : base(textcontrol)
    {
      if (textcontrol == null)
        throw new ArgumentNullException("textcontrol");

      myTextControl = textcontrol;
    }


    /// <summary>
    /// The visual line and column are passed to the view as a text position unchanged, relying on
    /// the one-to-one mapping used below.
    /// </summary>
    private Rect VisualToCanvasRect(TextControlLineColumn visualPosition)
    {
      var view = myTextControl.EditorView;
      var textPos = new ActiproSoftware.Text.TextPosition((int) visualPosition.Line,
        (int) visualPosition.Column);
      var viewLine = view.GetViewLine(textPos);
      // Returns Rect.EMPTY when the view has no view line for that position.
      if (viewLine == null)
        return Rect.EMPTY;

      return viewLine.GetCharacterBounds(textPos).Rect.ToTextControlRect();
    }


    public override Rect TextControlLineColumn_To_Canvas(TextControlLineColumn posTxt)
    {
      return VisualToCanvasRect(posTxt);
    }

    public override TextControlLineColumn DocOffset_To_TextControlLineColumn(DocOffsetAndVirtual docoffset)
    {
      // Offset goes to document line/column through the base class, then is copied into text
      // control line/column.
      return DocLineColumn_To_TextControlLineColumn(DocOffset_To_DocLineColumn(docoffset));
    }

    public override TextControlLineColumn DocLineColumn_To_TextControlLineColumn(DocumentCoords doccoords)
    {
      var line = (int) doccoords.Line;
      var column = (int) doccoords.Column;
      return new TextControlLineColumn((Int32<TextControlLine>) line, (Int32<TextControlColumn>) column);
    }

    public override DocumentCoords TextControlLineColumn_To_DocLineColumn(TextControlLineColumn posTxt)
    {
      var line = (int) posTxt.Line;
      var column = (int) posTxt.Column;
      return new DocumentCoords((Int32<DocLine>) line, (Int32<DocColumn>) column);
    }

    public override DocOffsetAndVirtual TextControlLineColumn_To_DocOffset(TextControlLineColumn posTxt)
    {
      // Reverse chain of DocOffset_To_TextControlLineColumn: copy to document line/column, then
      // the base class computes the offset.
      return DocLineColumn_To_DocOffset(TextControlLineColumn_To_DocLineColumn(posTxt));
    }

    public override Rectangle TextControlLineColumn_To_Screen(TextControlLineColumn posText)
    {
      // The canvas rect is turned into a WPF rect so its two corners can be mapped to screen one
      // at a time.
      var r = VisualToCanvasRect(posText).ToAvalonRect();

      System.Windows.Point pTopLeft = r.TopLeft;
      System.Windows.Point pBottomRight = r.BottomRight;

      Point ptTopLeftScreen = myTextControl.ControlToScreen(pTopLeft);
      Point ptBottomRightScreen = myTextControl.ControlToScreen(pBottomRight);

      // The corners are rebuilt into a rectangle with FromLTRB and passed through Rects.Normalize.
      return Rects.Normalize(Rectangle.FromLTRB(ptTopLeftScreen.X, ptTopLeftScreen.Y,
        ptBottomRightScreen.X, ptBottomRightScreen.Y));
    }

    public override TextControlLineColumn Screen_To_TextControlLineColumn(Point ptScreen)
    {
      // The screen point is converted to a WPF point and resolved to a visual position by the text
      // control itself.
      return myTextControl.ComponentPointToVisual(ptScreen.ToAvalonPoint96());
    }

    protected override System.Windows.Point Screen_To_Viewport(Point ptScreen)
    {
      return myTextControl.ScreenToControl(ptScreen);
    }

    protected override Point Viewport_To_Screen(System.Windows.Point ptViewport)
    {
      return myTextControl.ControlToScreen(ptViewport);
    }
  }
}
