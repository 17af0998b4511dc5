// Stand-in for the commercial code editor's position in a text: a line and a character in it, both from zero.
namespace ActiproSoftware.Text
{
  public struct TextPosition
  {
    public TextPosition(int line, int character)
    {
      Line = line;
      Character = character;
    }

    public int Line { get; }

    public int Character { get; }
  }
}
