using JetBrains.DocumentModel;
using JetBrains.TextControl.WinFormsImpl;

namespace JetBrains.Standalone.TextControl.TextControl
{
  /// <summary>
  /// Told of each change of a text control's document: before it, and once the editor has it. Written from its callers
  /// (the document model and the caret).
  /// </summary>
  public interface IDocumentModelChangeListener
  {
    void BeforeDocumentChange(DocumentChange change);

    void OnDocumentChange(DocumentChange change, RowModelChangeInfo info);
  }
}
