// Stand-in for the platform's operations on the documents of the document manager: a document saved to its project
// file, in the document's encoding.
using System.IO;
using System.Text;
using JetBrains.DocumentModel;

namespace JetBrains.DocumentManagers.impl
{
  public class DocumentManagerOperations
  {
    private readonly DocumentManager myDocumentManager;

    public DocumentManagerOperations(DocumentManager documentManager)
    {
      myDocumentManager = documentManager;
    }

    /// <summary>Writes the document's text to its project file's file; a document of no project file is not saved.</summary>
    public void SaveDocument(IDocument document)
    {
      var projectFile = myDocumentManager.TryGetProjectFile(document);
      if (projectFile != null)
        File.WriteAllText(projectFile.Location.FullPath, document.GetText(), document.Encoding ?? new UTF8Encoding(false));
    }
  }
}
