// Stand-in for the platform's way from a document to the solution it is of: the solution of the project file that the
// document was opened for.
using System.Runtime.CompilerServices;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;

namespace JetBrains.DocumentManagers
{
  public static class DocumentSolutionEx
  {
    private static readonly ConditionalWeakTable<IDocument, IProjectFile> ourProjectFiles = new ConditionalWeakTable<IDocument, IProjectFile>();

    internal static void Attach(IDocument document, IProjectFile projectFile)
    {
      ourProjectFiles.Remove(document);
      ourProjectFiles.Add(document, projectFile);
    }

    /// <summary>The project file that the document was opened for; null for none.</summary>
    public static IProjectFile TryGetProjectFile(this IDocument document) =>
      ourProjectFiles.TryGetValue(document, out var projectFile) ? projectFile : null;

    /// <summary>Null for a document of no project file.</summary>
    public static ISolution TryGetSolution(this IDocument document) =>
      ourProjectFiles.TryGetValue(document, out var projectFile) ? projectFile.GetSolution() : null;
  }
}
