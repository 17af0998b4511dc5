// Stand-in for the platform's editor context of a data context: the document in the editor, the caret's offset in it and
// the text selected.
using JetBrains.DocumentModel;

namespace JetBrains.DocumentModel.DataContext
{
  public sealed class DocumentEditorContext
  {
    public DocumentEditorContext(DocumentOffset caretOffset)
    {
      CaretOffset = caretOffset;
    }

    /// <summary>The context with the selection, the caret at its end.</summary>
    public DocumentEditorContext(DocumentRange selectionRange) : this(selectionRange.EndOffset)
    {
      mySelectionRange = selectionRange;
    }

    public DocumentOffset CaretOffset { get; }

    /// <summary>The text selected; the caret's empty range when there is none.</summary>
    public DocumentRange SelectionRange => mySelectionRange ?? new DocumentRange(CaretOffset);

    private DocumentRange? mySelectionRange;

    public bool HasSelection => mySelectionRange is { } range && range.TextRange.EndOffset > range.TextRange.StartOffset;

    public IDocument Document => CaretOffset.Document;
  }
}
