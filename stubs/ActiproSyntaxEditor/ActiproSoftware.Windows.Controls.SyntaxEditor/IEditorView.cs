// Stand-in for the commercial code editor's view of its editor (one per split): its editor, and offsets turned into
// positions.
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public interface IEditorView : ITextView
  {
    SyntaxEditor SyntaxEditor { get; }

    TextPosition OffsetToPosition(int offset);
  }
}
