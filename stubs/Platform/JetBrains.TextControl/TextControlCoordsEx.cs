// Stand-in for the platform's coordinates of a text control: its positions are those of its document (the stand-ins'
// text controls fold nothing and wrap no line, so a view's line and column are the document's).
using JetBrains.DocumentModel;
using JetBrains.TextControl.Coords;
using JetBrains.Util.dataStructures.TypedIntrinsics;

namespace JetBrains.TextControl
{
  public static class TextControlCoordsEx
  {
    extension(ITextControl textControl)
    {
      // The document is null for any text control other than TextControlImpl, so line and column
      // conversions fail there, while every platform text control has its document.
      public ITextControlCoords Coords => new DocumentCoordsOfText(textControl.Document);
    }

    private sealed class DocumentCoordsOfText : ITextControlCoords
    {
      private readonly IDocument myDocument;

      public DocumentCoordsOfText(IDocument document)
      {
        myDocument = document;
      }

      public ITextControlPos FromDocOffset(int offset) => new Pos(myDocument, offset);

      public ITextControlPos FromDocLineColumn(DocumentCoords coords) => new Pos(myDocument, myDocument.GetOffsetByCoords(coords));

      public ITextControlPos FromDocOffsetAndVirtual(DocOffsetAndVirtual offset) => new Pos(myDocument, offset.Offset);

      public ITextControlPos FromTextControlLineColumn(TextControlLineColumn lineColumn) =>
        FromDocLineColumn(new DocumentCoords((Int32<DocLine>) (int) lineColumn.Line, (Int32<DocColumn>) (int) lineColumn.Column));
    }

    private sealed class Pos : ITextControlPos
    {
      private readonly IDocument myDocument;
      private readonly int myOffset;

      public Pos(IDocument document, int offset)
      {
        myDocument = document;
        myOffset = offset;
      }

      public int ToDocOffset() => myOffset;

      public DocOffsetAndVirtual ToDocOffsetAndVirtual() => new DocOffsetAndVirtual(myOffset);

      public DocumentCoords ToDocLineColumn() => myDocument.GetCoordsByOffset(myOffset);

      public TextControlLineColumn ToTextControlLineColumn()
      {
        var coords = ToDocLineColumn();
        return new TextControlLineColumn((Int32<TextControlLine>) (int) coords.Line, (Int32<TextControlColumn>) (int) coords.Column);
      }
    }
  }
}
