// Stand-in for the platform's text control's lifetime and selection: a text control made by the stand-ins lives as
// long as its parameters, and has a selection of its own, kept here (empty at the caret until set).
using System.Runtime.CompilerServices;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.TextControl
{
  public static class TextControlEx
  {
    private static readonly ConditionalWeakTable<ITextControl, Selection> ourSelections = new ConditionalWeakTable<ITextControl, Selection>();

    extension(ITextControl textControl)
    {
      public Lifetime Lifetime => (textControl as WinFormsImpl.TextControlImpl)?.Lifetime ?? Lifetime.Eternal;

      public ITextControlSelection Selection => ourSelections.GetValue(textControl, control => new Selection(control));
    }

    private sealed class Selection : ITextControlSelection
    {
      private readonly ITextControl myTextControl;
      private TextRange? myRange;

      public Selection(ITextControl textControl)
      {
        myTextControl = textControl;
      }

      public TextRange OneDocRangeWithCaret()
      {
        var caret = myTextControl.Caret.Offset();
        return myRange ?? new TextRange(caret, caret);
      }

      public void SetRange(TextRange range) => myRange = range;

      public void Collapse(SelectionEnd end)
      {
        var range = OneDocRangeWithCaret();
        var offset = end == SelectionEnd.Start ? range.StartOffset : end == SelectionEnd.End ? range.EndOffset : myTextControl.Caret.Offset();
        myRange = new TextRange(offset, offset);
      }
    }
  }
}
