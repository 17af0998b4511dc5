// Stand-in for the commercial code editor's view of its editor: the editor's document's text, its properties and
// margins, and the news of its selection changed; the stand-in lays out no lines (none is in view), its element draws
// nothing and its text area is where the element is; its selection from an anchor to the caret, and the position last
// scrolled to.
using System;
using System.Collections.Generic;
using System.Windows;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Utility;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Layout;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public class EditorView : IEditorView
  {
    private FrameworkElement myVisualElement;

    public EditorView(SyntaxEditor syntaxEditor)
    {
      SyntaxEditor = syntaxEditor;
      foreach (var factory in syntaxEditor.ViewMarginFactories)
        foreach (var margin in factory.CreateMargins(this))
          Margins.Add(margin);
    }

    public SyntaxEditor SyntaxEditor { get; }

    public ITextSnapshot CurrentSnapshot => SyntaxEditor.Document.CurrentSnapshot;

    public TextPosition OffsetToPosition(int offset) => CurrentSnapshot.OffsetToPosition(offset);

    public bool IsActive => SyntaxEditor.ActiveView == this;

    public PropertyDictionary Properties { get; } = new PropertyDictionary();

    public IList<IEditorViewMargin> Margins { get; } = new List<IEditorViewMargin>();

    IEnumerable<IEditorViewMargin> IEditorView.Margins => Margins;

    public FrameworkElement VisualElement => myVisualElement ?? (myVisualElement = new FrameworkElement());

    public ITextViewLine GetViewLine(TextPosition position) => null;

    public Point TransformFromTextArea(Point point) => point;

    public event EventHandler<EditorViewSelectionEventArgs> SelectionChanged;

    /// <summary>The position last scrolled into view.</summary>
    public TextPosition ScrolledTo { get; private set; }

    private int? myAnchor;

    public TextRange SelectionRange
    {
      get
      {
        var caret = CurrentSnapshot.PositionToOffset(SyntaxEditor.Caret.Position);
        var anchor = myAnchor ?? caret;
        return new TextRange(Math.Min(anchor, caret), Math.Max(anchor, caret));
      }
    }

    public void Select(TextRange range)
    {
      SyntaxEditor.Caret.Position = CurrentSnapshot.OffsetToPosition(range.EndOffset);
      myAnchor = range.StartOffset;
    }

    public void ScrollTo(TextPosition position) => ScrolledTo = position;

    /// <summary>The caret moved: what was selected is no longer.</summary>
    internal void OnSelectionChanged(TextPosition caretPosition)
    {
      myAnchor = null;
      SelectionChanged?.Invoke(this, new EditorViewSelectionEventArgs(caretPosition));
    }
  }
}
