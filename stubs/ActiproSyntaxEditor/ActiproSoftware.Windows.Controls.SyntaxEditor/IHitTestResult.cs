// Stand-in for the commercial code editor's result of a hit test of a point of a view: what it is over, the view and
// the offset of the character.
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public interface IHitTestResult
  {
    HitTestResultType Type { get; }

    IEditorView View { get; }

    int Offset { get; }

    TextPosition Position { get; }
  }
}
