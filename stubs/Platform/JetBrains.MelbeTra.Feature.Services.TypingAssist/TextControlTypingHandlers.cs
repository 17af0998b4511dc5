// Stand-in for the typing assists' handlers of text controls' typing (an engine, not rebuilt), which typing assists are
// handed: a character typed goes to the text control's final typing handler, or, where it has none, replaces the
// selection at the caret.
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Feature.Services.TypingAssist
{
  [SolutionComponent]
  public class TextControlTypingHandlers
  {
    public void Type(ITextControl textControl, char c, TypingHandlerModificationKind kind)
    {
      var context = new TypingContext(textControl, c);
      var finalHandler = textControl.GetData(TextControlFinalTypingHandler.TextControlFinalTypingHandlerUserDataKey);
      if (finalHandler != null)
      {
        finalHandler.Handle(context);
        return;
      }
      textControl.Selection.Delete();
      var offset = textControl.Caret.Offset();
      textControl.Document.InsertText(offset, c.ToString());
      textControl.Caret.MoveTo(offset + 1, CaretVisualPlacement.DontScrollIfVisible);
    }

    private sealed class TypingContext : ITypingContext
    {
      public TypingContext(ITextControl textControl, char c)
      {
        TextControl = textControl;
        Char = c;
      }

      public ITextControl TextControl { get; }

      public char Char { get; }
    }
  }
}
