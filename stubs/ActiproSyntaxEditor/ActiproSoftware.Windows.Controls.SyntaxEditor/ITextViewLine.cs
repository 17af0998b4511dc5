// Stand-in for the commercial code editor's laid-out line of a view: its range of the snapshot (without and with its
// line break), its bounds in the view and whether it is visible, and the bounds of a character on it.
using System.Windows;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public interface ITextViewLine
  {
    TextBounds GetCharacterBounds(TextPosition position);

    /// <summary>The line's text, its line break left out.</summary>
    TextSnapshotRange SnapshotRange { get; }

    int StartOffset { get; }

    int EndOffset { get; }

    TextPosition StartPosition { get; }

    TextPosition EndPosition { get; }

    /// <summary>The line's bounds in the view's text area.</summary>
    Rect Bounds { get; }

    TextViewLineVisibility Visibility { get; }
  }
}
