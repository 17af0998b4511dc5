// Stand-in for the commercial code editor's caret: its position in the text; a move is told to the active view as a
// change of its selection.
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public class EditorCaret
  {
    private readonly SyntaxEditor myEditor;
    private TextPosition myPosition;

    public EditorCaret(SyntaxEditor editor)
    {
      myEditor = editor;
    }

    public TextPosition Position
    {
      get => myPosition;
      set
      {
        if (myPosition.Line == value.Line && myPosition.Character == value.Character)
          return;
        myPosition = value;
        (myEditor.ActiveView as EditorView)?.OnSelectionChanged(value);
      }
    }
  }
}
