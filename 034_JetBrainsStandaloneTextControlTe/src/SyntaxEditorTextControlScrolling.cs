using JetBrains.Application.Threading;
using JetBrains.TextControl;
using JetBrains.TextControl.Coords;

namespace JetBrains.Standalone.TextControl.TextControl
{
  /// <summary>
  /// Scrolls the text control's position into the editor's view. Written from its caller (the text control).
  /// </summary>
  internal sealed class SyntaxEditorTextControlScrolling : ITextControlScrolling
  {
    private readonly SyntaxEditorTextControl myTextControl;
    private readonly IShellLocks myLocks;

    public SyntaxEditorTextControlScrolling(SyntaxEditorTextControl textControl, IShellLocks locks)
    {
      myTextControl = textControl;
      myLocks = locks;
    }

    public void ScrollTo(ITextControlPos position, TextControlScrollType scrollType)
    {
      myLocks.AssertReadAccessAllowed();
      myTextControl.EditorView.ScrollTo(position.ToActiproTextPosition());
    }
  }
}
