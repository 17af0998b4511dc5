// Stand-in for the code model's module of a source file.
namespace JetBrains.MelbeTra.Psi
{
  public static class PsiSourceFileModuleEx
  {
    public static IPsiModule GetPsiModule(this IPsiSourceFile sourceFile) => sourceFile.PsiModule;
  }
}
