// Stand-in for the platform's document of a project file: the one that the solution's document manager opens for it.
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;

namespace JetBrains.ProjectModel
{
  public static class ProjectFileDocumentEx
  {
    public static IDocument GetDocument(this IProjectFile projectFile) =>
      projectFile.GetSolution().GetComponent<DocumentManager>().GetOrCreateDocument(projectFile);
  }
}
