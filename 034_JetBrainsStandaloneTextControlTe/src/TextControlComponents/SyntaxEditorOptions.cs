using JetBrains.Lifetimes;
using JetBrains.TextControl.Transport;

namespace JetBrains.Standalone.TextControl.TextControl.TextControlComponents
{
  /// <summary>
  /// Shows a text control's shared options in the editor: read-only and line numbers, now and as they change, while the
  /// view is connected. Written from its caller (the view factory).
  /// </summary>
  public class SyntaxEditorOptions
  {
    public SyntaxEditorOptions(Lifetime lifetime, TransportTextControl transport, SyntaxEditorEnvoy envoy)
    {
      var editor = envoy.EditorView.SyntaxEditor;
      editor.Document.IsReadOnly = transport.Options.ReadOnly.Value;
      transport.Options.ReadOnly.Change.Advise(lifetime, value => editor.Document.IsReadOnly = value);
      editor.IsLineNumberMarginVisible = transport.Options.LineNumbers.Value;
      transport.Options.LineNumbers.Change.Advise(lifetime, value => editor.IsLineNumberMarginVisible = value);
    }
  }
}
