// Stand-in for the platform's keys of the document model in a data context.
using JetBrains.Application.DataContext;

namespace JetBrains.DocumentModel.DataContext
{
  public static class DocumentModelDataConstants
  {
    /// <summary>The document in the editor and its caret.</summary>
    public static readonly DataConstant<DocumentEditorContext> EDITOR_CONTEXT = new DataConstant<DocumentEditorContext>("EDITOR_CONTEXT");
  }
}
