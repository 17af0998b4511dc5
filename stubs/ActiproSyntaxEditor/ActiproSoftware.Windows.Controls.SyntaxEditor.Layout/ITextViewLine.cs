// Stand-in for the commercial code editor's laid-out line of a view: the bounds of a character on it.
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Layout
{
  public interface ITextViewLine
  {
    TextBounds GetCharacterBounds(TextPosition position);
  }
}
