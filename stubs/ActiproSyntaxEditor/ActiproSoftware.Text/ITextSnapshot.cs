// Stand-in for the commercial code editor's snapshot of a document's text: its text, and positions turned into offsets
// and back.
namespace ActiproSoftware.Text
{
  public interface ITextSnapshot
  {
    string Text { get; }

    int PositionToOffset(TextPosition position);

    TextPosition OffsetToPosition(int offset);
  }
}
