using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.TextControl;

namespace JetBrains.Standalone.TextControl.TextControl
{
  /// <summary>
  /// The window of a text control over the editor: the frame it is shown in, and the focus given to the editor's view.
  /// Written from its caller (the text control).
  /// </summary>
  internal sealed class SyntaxEditorTextControlWindow : ITextControlWindow
  {
    private readonly SyntaxEditorTextControl myTextControl;
    private readonly IShellLocks myLocks;

    public SyntaxEditorTextControlWindow(SyntaxEditorTextControl textControl, IShellLocks locks, WindowFrame frame, IWindowsHookManager hookManager)
    {
      myTextControl = textControl;
      myLocks = locks;
      Frame = frame;
    }

    public WindowFrame Frame { get; }

    public void Focus()
    {
      myLocks.AssertMainThread();
      myTextControl.VisualElement.Focus();
    }
  }
}
