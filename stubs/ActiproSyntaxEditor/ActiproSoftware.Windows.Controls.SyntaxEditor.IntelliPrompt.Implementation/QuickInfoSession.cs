// Stand-in for the commercial code editor's session of quick info: its context and content, opened over a range of a
// view (the editor shows it in a popup).
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
  public class QuickInfoSession
  {
    public object Context { get; set; }

    public object Content { get; set; }

    public IEditorView View { get; private set; }

    public TextRange Range { get; private set; }

    public bool IsOpen => View != null;

    /// <summary>The sessions opened, the last one last.</summary>
    public static System.Collections.Generic.List<QuickInfoSession> Opened { get; } = new System.Collections.Generic.List<QuickInfoSession>();

    public void Open(IEditorView view, TextRange range)
    {
      View = view;
      Range = range;
      Opened.Add(this);
    }
  }
}
