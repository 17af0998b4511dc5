// Stand-in for the language engine's service of files giving a source file's primary code model tree (an engine, not
// rebuilt: the tree attached to the source file by the caller that built it); null where there is none.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Files
{
  public static class PsiFilesPrimaryEx
  {
    public static IFile GetPrimaryPsiFile(this IPsiFiles files, IPsiSourceFile sourceFile) => PsiSourceFileTreesEx.GetAttachedTree(sourceFile);
  }
}
