using JetBrains.DocumentModel;
using JetBrains.TextControl.WinFormsImpl;

namespace JetBrains.Standalone.TextControl.TextControl
{
  internal sealed partial class SyntaxEditorTextControlCaret
  {
    /// <summary>Nothing to do before a change: the caret follows it once it is made.</summary>
    public void BeforeDocumentChange(DocumentChange change)
    {
    }

    /// <summary>
    /// A change before the caret moves it by the change's growth (into the change's start when the caret was in the
    /// replaced text); the caret's position is set again from its last place in the document.
    /// </summary>
    public void OnDocumentChange(DocumentChange change, RowModelChangeInfo info)
    {
      var document = myTextControl.Document;
      var offset = document.GetOffsetByCoords(myLastPosition);
      if (change.StartOffset < offset)
        offset = offset >= change.OldExtent.EndOffset ? offset + change.NewLength - change.OldLength : change.StartOffset;
      UpdateCaretPosition(myTextControl.Coords.FromDocOffset(offset).ToDocLineColumn(), () => { });
    }
  }
}
