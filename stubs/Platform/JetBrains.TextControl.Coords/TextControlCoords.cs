// Stand-in for the platform's coordinates of a text control over its conversions: a position is a document's offset,
// turned into the document's or the view's line and column by the text control's conversions.
using JetBrains.DocumentModel;

namespace JetBrains.TextControl.Coords
{
  public class TextControlCoords : ITextControlCoords
  {
    private readonly TextControlCoordinateConversionCore myConversion;

    public TextControlCoords(TextControlCoordinateConversionCore conversion)
    {
      myConversion = conversion;
    }

    public ITextControlPos FromDocOffset(int offset) => new Pos(myConversion, new DocOffsetAndVirtual(offset));

    public ITextControlPos FromDocOffsetAndVirtual(DocOffsetAndVirtual offset) => new Pos(myConversion, offset);

    public ITextControlPos FromDocLineColumn(DocumentCoords coords) => new Pos(myConversion, myConversion.DocLineColumn_To_DocOffset(coords));

    public ITextControlPos FromTextControlLineColumn(TextControlLineColumn lineColumn) =>
      new Pos(myConversion, myConversion.TextControlLineColumn_To_DocOffset(lineColumn));

    private sealed class Pos : ITextControlPos
    {
      private readonly TextControlCoordinateConversionCore myConversion;
      private readonly DocOffsetAndVirtual myOffset;

      public Pos(TextControlCoordinateConversionCore conversion, DocOffsetAndVirtual offset)
      {
        myConversion = conversion;
        myOffset = offset;
      }

      public int ToDocOffset() => myOffset.Offset;

      public DocOffsetAndVirtual ToDocOffsetAndVirtual() => myOffset;

      public DocumentCoords ToDocLineColumn() => myConversion.DocOffset_To_DocLineColumn(myOffset);

      public TextControlLineColumn ToTextControlLineColumn() => myConversion.DocOffset_To_TextControlLineColumn(myOffset);

      public override bool Equals(object obj) => obj is Pos other && other.myOffset.Offset == myOffset.Offset;

      public override int GetHashCode() => myOffset.Offset;
    }
  }
}
