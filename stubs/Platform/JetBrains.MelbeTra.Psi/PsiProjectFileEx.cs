// Stand-in for the product's source files of project files: one source file for each project file, which stands while
// the project file does.
using System.Runtime.CompilerServices;
using JetBrains.ProjectModel;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiProjectFileEx
  {
    private static readonly ConditionalWeakTable<IProjectFile, IPsiSourceFile> ourFiles = new ConditionalWeakTable<IProjectFile, IPsiSourceFile>();

    public static IPsiSourceFile ToSourceFile(this IProjectFile projectFile) =>
      projectFile == null ? null : ourFiles.GetValue(projectFile, file => new PsiProjectFile(file));

    /// <summary>The source file of the project file; one for every target framework here.</summary>
    public static IPsiSourceFile ToSourceFile(this IProjectFile projectFile, TargetFrameworkId targetFrameworkId) => projectFile.ToSourceFile();

    private sealed class PsiProjectFile : IPsiSourceFile, IPsiModule
    {
      public PsiProjectFile(IProjectFile projectFile)
      {
        ProjectFile = projectFile;
      }

      public string DisplayName => ProjectFile.Name;
      public IPsiModule PsiModule => this;
      public IProjectFile ProjectFile { get; }
      public bool IsValid() => ProjectFile.IsValid();
      public TargetFrameworkId TargetFrameworkId => null;
      public override string ToString() => DisplayName;
    }
  }
}
