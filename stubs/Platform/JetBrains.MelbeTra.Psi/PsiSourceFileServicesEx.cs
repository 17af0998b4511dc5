// Stand-in for the language engine's services of a source file: those of its solution.
namespace JetBrains.MelbeTra.Psi
{
  public static class PsiSourceFileServicesEx
  {
    public static IPsiServices GetPsiServices(this IPsiSourceFile sourceFile) => sourceFile.GetSolution()?.GetPsiServices();
  }
}
