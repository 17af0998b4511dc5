// Stand-in for the commercial code editor's view of its editor: the editor's document's text, its properties and
// margins, and the news of its selection changed; the stand-in lays out every line of the text in view, a fixed cell
// a character (laid out again after each change); its element draws nothing and its text area is where the element
// is; its selection from an anchor to the caret, and the position last scrolled to.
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
      if (syntaxEditor.Document is EditorDocument document)
        document.TextChanged += (sender, args) => TextAreaLayout?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The height of a line, and the width of a character, in the stand-in's layout.</summary>
    public const double LineHeight = 16, CharacterWidth = 8;

    /// <summary>The lines are laid out again (after each change of the text).</summary>
    public event EventHandler TextAreaLayout;

    /// <summary>Every line of the text, one under another from the top (the stand-in shows all of them).</summary>
    public ITextViewLineCollection VisibleViewLines
    {
      get
      {
        var snapshot = CurrentSnapshot;
        var lines = new List<ITextViewLine>();
        var start = 0;
        for (var line = 0;; line++)
        {
          var end = snapshot.Text.IndexOf('\n', start);
          lines.Add(new TextViewLine(snapshot, line, start, end < 0 ? snapshot.Length : end));
          if (end < 0)
            break;
          start = end + 1;
        }
        return new TextViewLineCollection(lines);
      }
    }

    public ITextViewLine GetViewLine(int offset) => GetViewLine(CurrentSnapshot.OffsetToPosition(offset));

    public SyntaxEditor SyntaxEditor { get; }

    public ITextSnapshot CurrentSnapshot => SyntaxEditor.Document.CurrentSnapshot;

    public TextPosition OffsetToPosition(int offset) => CurrentSnapshot.OffsetToPosition(offset);

    public bool IsActive => SyntaxEditor.ActiveView == this;

    public PropertyDictionary Properties { get; } = new PropertyDictionary();

    public IList<IEditorViewMargin> Margins { get; } = new List<IEditorViewMargin>();

    IEnumerable<IEditorViewMargin> IEditorView.Margins => Margins;

    public FrameworkElement VisualElement => myVisualElement ?? (myVisualElement = new FrameworkElement());

    public ITextViewLine GetViewLine(TextPosition position)
    {
      var lines = VisibleViewLines;
      return position.Line >= 0 && position.Line < lines.Count ? lines[position.Line] : null;
    }

    private sealed class TextViewLineCollection : List<ITextViewLine>, ITextViewLineCollection
    {
      public TextViewLineCollection(IEnumerable<ITextViewLine> lines) : base(lines)
      {
      }
    }

    private sealed class TextViewLine : ITextViewLine
    {
      private readonly int myLine;

      public TextViewLine(ITextSnapshot snapshot, int line, int startOffset, int endOffset)
      {
        myLine = line;
        SnapshotRange = new TextSnapshotRange(snapshot, new TextRange(startOffset, endOffset));
      }

      public TextSnapshotRange SnapshotRange { get; }

      public int StartOffset => SnapshotRange.TextRange.StartOffset;

      public int EndOffset => SnapshotRange.TextRange.EndOffset;

      public TextPosition StartPosition => SnapshotRange.StartPosition;

      public TextPosition EndPosition => SnapshotRange.EndPosition;

      public Rect Bounds => new Rect(0, myLine * LineHeight, (EndOffset - StartOffset) * CharacterWidth, LineHeight);

      public TextViewLineVisibility Visibility => TextViewLineVisibility.Visible;

      public TextBounds GetCharacterBounds(TextPosition position) =>
        new TextBounds(position.Character * CharacterWidth, myLine * LineHeight, CharacterWidth, LineHeight);
    }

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
