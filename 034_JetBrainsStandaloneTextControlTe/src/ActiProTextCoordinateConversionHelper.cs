/*
 * Converts positions, ranges and rectangles between the Actipro text model (TextPosition,
 * TextRange, TextSnapshotRange, WPF Rect) and the JetBrains document model (DocumentCoords,
 * offsets, ITextControlPos, graphics Rect). Range conversions never copy raw offsets across; they
 * go through line and column pairs. A JetBrains offset is turned into line and column by the
 * IDocument and then into an Actipro offset by the snapshot. The reverse path asks the IDocument
 * for the offset of an Actipro line and column. The results are therefore correct only while both
 * models hold the same text with the same line numbering.
 */
using System.Windows;
using ActiproSoftware.Text;
using JetBrains.DocumentModel;
using JetBrains.TextControl;
using JetBrains.TextControl.Coords;
using JetBrains.TextControl.Graphics;
using JetBrains.Util;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using Rect = JetBrains.TextControl.Graphics.Rect;
using TextPosition = ActiproSoftware.Text.TextPosition;
using TextRange = ActiproSoftware.Text.TextRange;

namespace JetBrains.Standalone.TextControl.TextControl
{
  public static class ActiProTextCoordinateConversionHelper
  {
    /// <summary>
    /// Each double coordinate is narrowed to float, so precision beyond float range is lost.
    /// </summary>
    public static Rect ToTextControlRect(this System.Windows.Rect wpfRect)
    {
      return new Rect(
        new X((float) wpfRect.X),
        new Y((float) wpfRect.Y),
        new Width((float) wpfRect.Width),
        new Height((float) wpfRect.Height));
    }

    // reverse version of ToActiproTextPosition(this ITextControlPos pos)
    public static ITextControlPos ToTextControlPosition(this TextPosition textPosition,
      ITextControlCoords textControlCoords)
    {
      // Line and Character map one-to-one onto document line and column with no shift, so both
      // sides must count lines and columns from the same base.
      return textControlCoords.FromDocLineColumn(new DocumentCoords((Int32<DocLine>) textPosition.Line,
        (Int32<DocColumn>) textPosition.Character));
    }

    // reverse version of ToTextControlPosition(this TextPosition textPosition, ITextControlCoords textControlCoords)
    public static TextPosition ToActiproTextPosition(this ITextControlPos pos)
    {
      // The position is first reduced to document line and column, and the typed integers are
      // unwrapped with int casts.
      var docPos = pos.ToDocLineColumn();
      return new TextPosition((int) docPos.Line, (int) docPos.Column);
    }

    // reverse version of ToDocumentTextRange(this TextSnapshotRange actiproSnapshotRange, IDocument document)
    public static TextSnapshotRange ToActiproTextSnapshotRange(this JetBrains.Util.TextRange range, IDocument document,
      ITextSnapshot snapshot)
    {
      // The range is paired with the same snapshot it was measured against, so its offsets only
      // make sense for that snapshot version.
      return new TextSnapshotRange(snapshot, range.ToActiproTextRange(document, snapshot));
    }

    public static TextRange ToActiproTextRange(this JetBrains.Util.TextRange range, IDocument document,
      ITextSnapshot snapshot)
    {
      var start = document.GetCoordsByOffset(range.StartOffset);
      var end = document.GetCoordsByOffset(range.EndOffset);
      return new TextRange(snapshot.PositionToOffset(new TextPosition((int) start.Line, (int) start.Column)),
        snapshot.PositionToOffset(new TextPosition((int) end.Line, (int) end.Column)));
    }

    /// <summary>
    /// Produces an empty range whose start and end both sit at the document offset of the given
    /// position; the snapshot parameter is not read.
    /// </summary>
    public static JetBrains.Util.TextRange ToDocumentTextRange(this TextPosition actiproTextPosition,
      ITextSnapshot actiproSnapshot, IDocument document)
    {
      var pos = new DocumentCoords((Int32<DocLine>) actiproTextPosition.Line,
        (Int32<DocColumn>) actiproTextPosition.Character);
      var offset = document.GetOffsetByCoords(pos);
      return new JetBrains.Util.TextRange(offset);
    }

    // reverse version of ToActiproTextSnapshotRange(this TextRange range, IDocument document, ITextSnapshot snapshot)
    public static JetBrains.Util.TextRange ToDocumentTextRange(this TextSnapshotRange actiproSnapshotRange,
      IDocument document)
    {
      // Start and end positions are resolved through the document separately; the snapshot's own
      // offsets are not used.
      var start = new DocumentCoords((Int32<DocLine>) actiproSnapshotRange.StartPosition.Line,
        (Int32<DocColumn>) actiproSnapshotRange.StartPosition.Character);
      var end = new DocumentCoords((Int32<DocLine>) actiproSnapshotRange.EndPosition.Line,
        (Int32<DocColumn>) actiproSnapshotRange.EndPosition.Character);
      return new JetBrains.Util.TextRange(document.GetOffsetByCoords(start), document.GetOffsetByCoords(end));
    }
  }
}
