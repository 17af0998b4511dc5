// Stand-in for the language engine's primary code model tree of a project file (an engine, not rebuilt: the tree
// attached to its source file by the caller that built it); null where there is none.
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiProjectFilePrimaryEx
  {
    public static IFile GetPrimaryPsiFile(this IProjectFile projectFile)
    {
      var sourceFile = projectFile.ToSourceFile();
      return sourceFile == null ? null : PsiSourceFileTreesEx.GetAttachedTree(sourceFile);
    }
  }
}
