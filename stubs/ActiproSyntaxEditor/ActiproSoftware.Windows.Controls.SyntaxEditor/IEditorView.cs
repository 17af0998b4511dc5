// Stand-in for the commercial code editor's view of its editor (one per split): its editor, offsets turned into
// positions, whether it is the active one, its properties, margins and element, its laid-out lines, and the news of
// its selection changed; its selection and scrolling; its lines laid out.
using System;
using System.Collections.Generic;
using System.Windows;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Utility;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Layout;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public interface IEditorView : ITextView
  {
    SyntaxEditor SyntaxEditor { get; }

    TextPosition OffsetToPosition(int offset);

    bool IsActive { get; }

    PropertyDictionary Properties { get; }

    IEnumerable<IEditorViewMargin> Margins { get; }

    FrameworkElement VisualElement { get; }

    /// <summary>The laid-out line of the position; null when it is not laid out.</summary>
    ITextViewLine GetViewLine(TextPosition position);

    /// <summary>The laid-out line of the offset.</summary>
    ITextViewLine GetViewLine(int offset);

    /// <summary>The lines in view, from the top.</summary>
    ITextViewLineCollection VisibleViewLines { get; }

    /// <summary>The lines are laid out again.</summary>
    event EventHandler TextAreaLayout;

    /// <summary>A point of the text area in the view's element.</summary>
    Point TransformFromTextArea(Point point);

    event EventHandler<EditorViewSelectionEventArgs> SelectionChanged;

    /// <summary>The selected range of the text, from its anchor to the caret (empty at the caret when nothing is selected).</summary>
    TextRange SelectionRange { get; }

    /// <summary>Selects the range: the caret goes to its end.</summary>
    void Select(TextRange range);

    /// <summary>Scrolls the position into view.</summary>
    void ScrollTo(TextPosition position);
  }
}
