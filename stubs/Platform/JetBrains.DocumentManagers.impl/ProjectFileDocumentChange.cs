// Stand-in for the platform's change that tells of an edit to the document of a file.
using JetBrains.DocumentModel;

namespace JetBrains.DocumentManagers.impl
{
  public class ProjectFileDocumentChange : DocumentChange
  {
    public ProjectFileDocumentChange(IDocument document) : base(document)
    {
    }
  }
}
