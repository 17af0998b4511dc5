// Stand-in for the commercial code editor's snapshot of a document's text: its text, and positions turned into offsets
// and back, its length and version.
namespace ActiproSoftware.Text
{
  public interface ITextSnapshot
  {
    string Text { get; }

    int Length { get; }

    ITextVersion Version { get; }

    int PositionToOffset(TextPosition position);

    TextPosition OffsetToPosition(int offset);
  }
}
