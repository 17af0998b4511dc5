// Stand-in for the platform's visual line and column in a text control, both from zero.
using JetBrains.Util.dataStructures.TypedIntrinsics;

namespace JetBrains.TextControl
{
  public readonly struct TextControlLineColumn
  {
    public TextControlLineColumn(Int32<TextControlLine> line, Int32<TextControlColumn> column)
    {
      Line = line;
      Column = column;
    }

    public Int32<TextControlLine> Line { get; }

    public Int32<TextControlColumn> Column { get; }
  }
}
