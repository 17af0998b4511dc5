// Stand-in for the commercial code editor's document shown in its editor: its text's snapshot, changes to it, its
// tab size and read-only state.
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public interface IEditorDocument : ICodeDocument
  {
    ITextSnapshot CurrentSnapshot { get; }

    ITextChange CreateTextChange(TextChangeType type, TextChangeOptions options);

    int TabSize { get; set; }

    bool AutoConvertTabsToSpaces { get; set; }
  }
}
