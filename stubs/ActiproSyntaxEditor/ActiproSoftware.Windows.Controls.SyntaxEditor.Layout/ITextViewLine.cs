// Stand-in for the commercial code editor's line of a view's layout.
namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Layout
{
  public interface ITextViewLine
  {
  }
}
