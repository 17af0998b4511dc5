// Stand-in for the platform's base of a text control's conversions between the document's offsets and lines, the
// view's lines and columns, the canvas and the screen: a text control converts between its view and the rest; offsets
// and the document's lines are converted in its document.
using System.Drawing;
using JetBrains.DocumentModel;
using JetBrains.TextControl.Graphics;

namespace JetBrains.TextControl.Coords
{
  public abstract class TextControlCoordinateConversionCore
  {
    protected TextControlCoordinateConversionCore(ITextControl textControl)
    {
      TextControl = textControl;
    }

    public ITextControl TextControl { get; }

    private IDocument Document => (TextControl as IWpfTextControl)?.Document ?? TextControl.Document;

    public DocumentCoords DocOffset_To_DocLineColumn(DocOffsetAndVirtual offset) => Document.GetCoordsByOffset(offset.Offset);

    public DocOffsetAndVirtual DocLineColumn_To_DocOffset(DocumentCoords coords) => new DocOffsetAndVirtual(Document.GetOffsetByCoords(coords));

    public abstract Rect TextControlLineColumn_To_Canvas(TextControlLineColumn posTxt);

    public abstract TextControlLineColumn DocOffset_To_TextControlLineColumn(DocOffsetAndVirtual docoffset);

    public abstract TextControlLineColumn DocLineColumn_To_TextControlLineColumn(DocumentCoords doccoords);

    public abstract DocumentCoords TextControlLineColumn_To_DocLineColumn(TextControlLineColumn posTxt);

    public abstract DocOffsetAndVirtual TextControlLineColumn_To_DocOffset(TextControlLineColumn posTxt);

    public abstract Rectangle TextControlLineColumn_To_Screen(TextControlLineColumn posText);

    public abstract TextControlLineColumn Screen_To_TextControlLineColumn(Point ptScreen);

    protected abstract System.Windows.Point Screen_To_Viewport(Point ptScreen);

    protected abstract Point Viewport_To_Screen(System.Windows.Point ptViewport);
  }
}
