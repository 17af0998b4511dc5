// Stand-in for the commercial code editor's news of a view's selection changed: where its caret is now.
using System;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public class EditorViewSelectionEventArgs : EventArgs
  {
    public EditorViewSelectionEventArgs(TextPosition caretPosition)
    {
      CaretPosition = caretPosition;
    }

    public TextPosition CaretPosition { get; }
  }
}
