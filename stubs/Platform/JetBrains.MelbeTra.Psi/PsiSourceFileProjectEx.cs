// Stand-in for the language engine's helpers of source files: the type of the file's language, its project.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiSourceFileProjectEx
  {
    extension(IPsiSourceFile file)
    {
      /// <summary>The type of its project file; null for a file of no project.</summary>
      public ProjectFileType LanguageType => file.ProjectFile?.LanguageType;
    }

    public static IProject GetProject(this IPsiSourceFile file) => file.ProjectFile?.GetProject();
  }
}
