// Stand-in for the platform's line and column in a document, both from zero.
using JetBrains.Util.dataStructures.TypedIntrinsics;

namespace JetBrains.DocumentModel
{
  public readonly struct DocumentCoords
  {
    public DocumentCoords(Int32<DocLine> line, Int32<DocColumn> column)
    {
      Line = line;
      Column = column;
    }

    public Int32<DocLine> Line { get; }

    public Int32<DocColumn> Column { get; }

    public override string ToString() => "(" + Line + ", " + Column + ")";
  }
}
