// Stand-in for the commercial code editor's WPF editor control: the document it shows, its caret and active view (the
// margins of its factories; no split), and how it shows the text (wrapping, line numbers, white space, scroll bars); it
// lays out no lines, so a hit test is over no character.
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public class SyntaxEditor : Control
  {
    private EditorCaret myCaret;
    private IEditorView myActiveView;

    public IEditorDocument Document { get; set; }

    public EditorCaret Caret => myCaret ?? (myCaret = new EditorCaret(this));

    /// <summary>The view (one: the stand-in does not split), made with the margins of the margin factories when first asked for.</summary>
    public IEditorView ActiveView => myActiveView ?? (myActiveView = new EditorView(this));

    public System.Collections.Generic.IList<Margins.IEditorViewMarginFactory> ViewMarginFactories { get; } =
      new System.Collections.Generic.List<Margins.IEditorViewMarginFactory>();

    public bool CanSplitHorizontally { get; set; }

    public bool CanSplitVertically { get; set; }

    /// <summary>A view opened after the first one (a split).</summary>
    public event System.EventHandler<TextViewEventArgs> ViewOpened;

    public event System.EventHandler<TextViewEventArgs> ViewClosed;

    public bool AreWordWrapGlyphsVisible { get; set; }

    public WordWrapMode WordWrapMode { get; set; }

    public bool IsLineNumberMarginVisible { get; set; }

    public bool IsWhitespaceVisible { get; set; }

    public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }

    public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }

    public IHitTestResult HitTest(Point point) => new HitTestResult(ActiveView);

    private sealed class HitTestResult : IHitTestResult
    {
      public HitTestResult(IEditorView view)
      {
        View = view;
      }

      public HitTestResultType Type => HitTestResultType.Other;

      public IEditorView View { get; }

      public int Offset => 0;

      public TextPosition Position => default;
    }
  }
}
