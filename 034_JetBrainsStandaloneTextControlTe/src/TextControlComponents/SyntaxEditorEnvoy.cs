using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Lifetimes;

namespace JetBrains.Standalone.TextControl.TextControl.TextControlComponents
{
  /// <summary>
  /// The editor's view as the components of its text control know it: the view, the frame it is shown in and the
  /// lifetime of the view's connection. Written from its callers (the view factory, the gutter marks).
  /// </summary>
  public class SyntaxEditorEnvoy
  {
    public SyntaxEditorEnvoy(Lifetime lifetime, IEditorView editorView, WindowFrame frame)
    {
      Lifetime = lifetime;
      EditorView = editorView;
      Frame = frame;
    }

    public Lifetime Lifetime { get; }

    public IEditorView EditorView { get; }

    public WindowFrame Frame { get; }
  }
}
