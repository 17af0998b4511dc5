// Stand-in for the platform's context that a source file's PSI resolves in: the file's module (the stand-ins resolve in no
// other).
namespace JetBrains.MelbeTra.Psi
{
  public static class PsiResolveContextEx
  {
    public static object GetResolveContext(this IPsiSourceFile sourceFile) => sourceFile.PsiModule;

    /// <summary>That of the tree's source file; none for a tree of no source file.</summary>
    public static object GetResolveContext(this JetBrains.MelbeTra.Psi.Tree.IFile file) =>
      (file as JetBrains.MelbeTra.Psi.Tree.ISourceFileTree)?.SourceFile.GetResolveContext();
  }
}
