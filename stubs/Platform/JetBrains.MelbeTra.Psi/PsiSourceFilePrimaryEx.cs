// Stand-in for the language engine's primary code model tree of a source file (an engine, not rebuilt: the tree attached
// to it by the caller that built it); null where there is none.
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiSourceFilePrimaryEx
  {
    public static IFile GetPrimaryPsiFile(this IPsiSourceFile sourceFile) => PsiSourceFileTreesEx.GetAttachedTree(sourceFile);
  }
}
