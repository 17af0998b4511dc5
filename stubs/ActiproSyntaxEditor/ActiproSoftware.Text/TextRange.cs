// Stand-in for the commercial code editor's range of offsets in a text, and the union of two ranges.
using System;

namespace ActiproSoftware.Text
{
  public struct TextRange
  {
    public TextRange(int startOffset, int endOffset)
    {
      StartOffset = startOffset;
      EndOffset = endOffset;
    }

    public int StartOffset { get; }

    public int EndOffset { get; }

    public static TextRange Union(TextRange first, TextRange second) =>
      new TextRange(Math.Min(first.StartOffset, second.StartOffset), Math.Max(first.EndOffset, second.EndOffset));
  }
}
