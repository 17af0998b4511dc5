// Stand-in for the platform's applying of the options of opening a file to a text control that shows it already: the
// caret goes where the options put it (the activation of its tab is the host's).
using JetBrains.TextControl;

namespace JetBrains.IDE
{
  public static class EditorManagerEx
  {
    public static void TextControlLevelOpenFileOptionsHelper(ITextControl textControl, OpenFileOptions options)
    {
      if (options.CaretPosition is int offset)
        textControl.Caret.MoveTo(offset, CaretVisualPlacement.Generic);
    }
  }
}
