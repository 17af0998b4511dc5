// Stand-in for the commercial code editor's document shown in its editor.
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public interface IEditorDocument : ICodeDocument
  {
  }
}
