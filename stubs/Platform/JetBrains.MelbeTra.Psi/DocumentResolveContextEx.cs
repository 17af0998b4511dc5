// Stand-in for the product's context that a document's code resolves in: that of the module of the document's source
// file in its project; null for a document of no source file.
using JetBrains.DocumentModel;
using JetBrains.Metadata.Reader.API;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public static class DocumentResolveContextEx
  {
    public static IModuleReferenceResolveContext GetContext(this IDocument document, ISolution solution)
    {
      var sourceFile = document.GetPsiSourceFile(solution);
      return sourceFile?.PsiModule?.GetResolveContextEx(sourceFile.GetProject());
    }
  }
}
