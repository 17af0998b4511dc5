// Stand-in for the platform's context that a source file's PSI resolves in: the file's module (the stand-ins resolve in no
// other).
namespace JetBrains.MelbeTra.Psi
{
  public static class PsiResolveContextEx
  {
    public static object GetResolveContext(this IPsiSourceFile sourceFile) => sourceFile.PsiModule;
  }
}
