// Stand-in for the commercial code editor's visibility of a laid-out line: none (not laid out), hidden or visible.
namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public enum TextViewLineVisibility
  {
    None,
    Hidden,
    Visible
  }
}
