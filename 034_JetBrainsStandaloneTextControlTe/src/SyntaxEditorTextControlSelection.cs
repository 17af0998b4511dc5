using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.TextControl;
using JetBrains.TextControl.Coords;
using JetBrains.Util;

namespace JetBrains.Standalone.TextControl.TextControl
{
  /// <summary>
  /// The text control's selection, which is the editor view's: its range in the document, set or collapsed to an end.
  /// Written from its caller (the text control).
  /// </summary>
  internal sealed class SyntaxEditorTextControlSelection : ITextControlSelection
  {
    private readonly SyntaxEditorTextControl myTextControl;
    private readonly IShellLocks myLocks;

    public SyntaxEditorTextControlSelection(SyntaxEditorTextControl textControl, IShellLocks locks)
    {
      myTextControl = textControl;
      myLocks = locks;
      Ranges = new JetBrains.DataFlow.Property<EquatableList<TextControlPosRange>>("SyntaxEditorTextControlSelection.Ranges",
        new EquatableList<TextControlPosRange>(new TextControlPosRange[0]));
      // The editor selects one range: the last one set.
      Ranges.Change.Advise(textControl.Lifetime, ranges =>
      {
        if (ranges.Count > 0)
        {
          int start = ranges[ranges.Count - 1].Start.ToDocOffset(), end = ranges[ranges.Count - 1].End.ToDocOffset();
          SetRange(new TextRange(System.Math.Min(start, end), System.Math.Max(start, end)));
        }
      });
    }

    public JetBrains.DataFlow.Property<EquatableList<TextControlPosRange>> Ranges { get; }

    public bool IsDisjoint() => false;

    /// <summary>Deletes the selected text from the document; the caret stays where it started.</summary>
    public void Delete()
    {
      var range = OneDocRangeWithCaret();
      if (range.Length > 0)
        myTextControl.Document.ReplaceText(range, "");
      SetRange(new TextRange(range.StartOffset, range.StartOffset));
    }

    public TextRange OneDocRangeWithCaret()
    {
      myLocks.AssertReadAccessAllowed();
      var view = myTextControl.EditorView;
      return new ActiproSoftware.Text.TextSnapshotRange(view.CurrentSnapshot, view.SelectionRange).ToDocumentTextRange(myTextControl.Document);
    }

    public void SetRange(TextRange range)
    {
      myLocks.AssertReadAccessAllowed();
      var view = myTextControl.EditorView;
      view.Select(range.ToActiproTextRange(myTextControl.Document, view.CurrentSnapshot));
    }

    public void Collapse(SelectionEnd end)
    {
      var range = OneDocRangeWithCaret();
      var offset = end == SelectionEnd.Start ? range.StartOffset : end == SelectionEnd.End ? range.EndOffset : myTextControl.Caret.Offset();
      SetRange(new TextRange(offset, offset));
    }
  }
}
