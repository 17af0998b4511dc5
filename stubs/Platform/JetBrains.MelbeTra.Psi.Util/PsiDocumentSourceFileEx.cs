// Stand-in for the language engine's source file of a document: that of the project file whose document it is in the
// solution; null for a document of no project file.
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Util
{
  public static class PsiDocumentSourceFileEx
  {
    public static IPsiSourceFile GetPsiSourceFile(this IDocument document, ISolution solution) =>
      DocumentManager.GetInstance(solution).TryGetProjectFile(document).ToSourceFile();
  }
}
