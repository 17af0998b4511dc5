// Stand-in for the commercial code editor's margin beside a view's text (line numbers, outlining, a stripe, …).
namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Margins
{
  public interface IEditorViewMargin
  {
  }
}
