// Stand-in for the language engine's solution of a source file: that of its project file (none for a file of no
// project).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiSourceFileSolutionEx
  {
    public static ISolution GetSolution(this IPsiSourceFile sourceFile) => sourceFile.ProjectFile?.GetSolution();
  }
}
