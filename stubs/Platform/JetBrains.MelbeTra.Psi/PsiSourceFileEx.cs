// Stand-in for the product's helpers of source files: the pointer to one, its project file and project.
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiSourceFileEx
  {
    public static SourceFilePtr Ptr(this IPsiSourceFile file) => new SourceFilePtr(file);

    public static IProjectFile ToProjectFile(this IPsiSourceFile file) => file?.ProjectFile;

    /// <summary>A file that a source generator made has no project file.</summary>
    public static bool IsSourceGeneratedFile(this IPsiSourceFile file) => file.ProjectFile == null;
  }
}
