// Stand-in for the commercial code editor's WPF editor control: the document it shows.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public class SyntaxEditor : Control
  {
    public IEditorDocument Document { get; set; }
  }
}
