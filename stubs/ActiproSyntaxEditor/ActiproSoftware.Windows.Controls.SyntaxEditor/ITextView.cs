// Stand-in for the commercial code editor's view of a document's text.
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public interface ITextView
  {
    ITextSnapshot CurrentSnapshot { get; }
  }
}
