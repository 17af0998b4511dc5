/*
 * Keeps the JetBrains caret and the Actipro SyntaxEditor caret in step, in both directions. When
 * the editor view's selection changes, the caret position is converted and applied under a read
 * lock. Only the JetBrains Position is updated on that path. MoveToCore, called through the base
 * class, also updates Position, and it pushes the new place into the editor caret when the view is
 * active. Both paths end in UpdateCaretPosition, which requires the reentrancy guard and read
 * access.
 */
using System;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.TextControl;
using JetBrains.TextControl.BaseImpl;
using JetBrains.TextControl.Coords;
using JetBrains.TextControl.WinFormsImpl;

namespace JetBrains.Standalone.TextControl.TextControl
{
  internal sealed partial class SyntaxEditorTextControlCaret : TextControlCaretBase, IDocumentModelChangeListener
  {
    private readonly SyntaxEditorTextControl myTextControl;
    private readonly IShellLocks myLocks;
    private DocumentCoords myLastPosition;

    public SyntaxEditorTextControlCaret([NotNull] SyntaxEditorTextControl textcontrol, [NotNull] IShellLocks locks)
      : base(textcontrol, locks)
    {
      if (textcontrol == null)
        throw new ArgumentNullException("textcontrol");
      if (locks == null)
        throw new ArgumentNullException("locks");

      myTextControl = textcontrol;
      myLocks = locks;
      myLastPosition = new DocumentCoords();

      // The selection handler is attached for the text control's lifetime and detached when that
      // lifetime ends.
      myTextControl.Lifetime.AddBracket(() =>
      {
        myTextControl.EditorView.SelectionChanged += EditorView_OnSelectionChanged;
      }, () => { myTextControl.EditorView.SelectionChanged -= EditorView_OnSelectionChanged; });
    }

    void EditorView_OnSelectionChanged(object sender, EditorViewSelectionEventArgs e)
    {
      var textControlPosition = e.CaretPosition.ToTextControlPosition(myTextControl.Coords);
      // Coordinates are converted immediately on the event. The move itself is run or queued under
      // a read lock because UpdateCaretPosition asserts read access.
      myLocks.ExecuteOrQueueReadLock("CaretMoved", () => { VirtualCaretMoveTo(textControlPosition); });
    }

    private void VirtualCaretMoveTo(ITextControlPos position)
    {
      // The empty delegate leaves the editor caret alone, since this path starts from the editor's
      // own selection change.
      UpdateCaretPosition(position.ToDocLineColumn(), delegate { });
    }

    public override void EnsureVisible()
    {
    }

    protected override void MoveToCore(ITextControlPos position, bool bAdvancedScrollMode)
    {
      UpdateCaretPosition(
        position.ToDocLineColumn(),
        () =>
        {
          // Only an active view gets its Actipro caret set; otherwise only the JetBrains position
          // moves.
          if (myTextControl.EditorView.IsActive)
            myTextControl.SyntaxEditor.Caret.Position = position.ToActiproTextPosition();
        });
    }

    /// <summary>
    /// Order matters: the old Position is read first, the canvas caret is set, and then Position is
    /// published. The returned args therefore carry the old and the new value.
    /// </summary>
    private CaretMovedEventArgs UpdateCaretPosition(DocumentCoords position, [NotNull] Action setCanvasCaret)
    {
      myLocks.ReentrancyGuard.AssertGuarded();
      myLocks.AssertReadAccessAllowed();

      var oldpos = Position.Value;
      myLastPosition = position;
      setCanvasCaret();
      Position.SetValue(myTextControl.Coords.FromDocLineColumn(position), myReadonly);
      var newpos = Position.Value;

      return new CaretMovedEventArgs(myTextControl, oldpos, newpos);
    }
  }
}
