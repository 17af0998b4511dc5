// Stand-in for the platform's editor context of a data context: the document in the editor and the caret's offset in it.
using JetBrains.DocumentModel;

namespace JetBrains.DocumentModel.DataContext
{
  public sealed class DocumentEditorContext
  {
    public DocumentEditorContext(DocumentOffset caretOffset)
    {
      CaretOffset = caretOffset;
    }

    public DocumentOffset CaretOffset { get; }

    public IDocument Document => CaretOffset.Document;
  }
}
