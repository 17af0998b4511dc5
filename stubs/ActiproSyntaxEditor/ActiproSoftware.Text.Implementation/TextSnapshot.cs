// Stand-in for the commercial code editor's snapshot of a text: lines split at line feeds, positions turned into
// offsets and back; its version's number is given (0 when none is).
using System;

namespace ActiproSoftware.Text.Implementation
{
  public class TextSnapshot : ITextSnapshot
  {
    public TextSnapshot(string text)
    {
      Text = text ?? "";
    }

    /// <summary>A snapshot of the text at the version given.</summary>
    public TextSnapshot(string text, int versionNumber) : this(text)
    {
      Version = new TextVersion(versionNumber);
    }

    public string Text { get; }

    public int Length => Text.Length;

    public ITextVersion Version { get; } = new TextVersion(0);

    private sealed class TextVersion : ITextVersion
    {
      public TextVersion(int number)
      {
        Number = number;
      }

      public int Number { get; }
    }

    public int PositionToOffset(TextPosition position)
    {
      var offset = 0;
      for (var line = 0; line < position.Line; line++)
      {
        var end = Text.IndexOf('\n', offset);
        if (end < 0)
          return Text.Length;
        offset = end + 1;
      }
      var lineEnd = Text.IndexOf('\n', offset);
      return Math.Min(offset + position.Character, lineEnd < 0 ? Text.Length : lineEnd);
    }

    public TextPosition OffsetToPosition(int offset)
    {
      offset = Math.Max(0, Math.Min(offset, Text.Length));
      var line = 0;
      var lineStart = 0;
      for (var i = 0; i < offset; i++)
        if (Text[i] == '\n')
        {
          line++;
          lineStart = i + 1;
        }
      return new TextPosition(line, offset - lineStart);
    }
  }
}
