// Stand-in for the commercial code editor's wrapping of long lines: none, or at words.
namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public enum WordWrapMode
  {
    None,
    Word
  }
}
