// Stand-in for the platform's source files of a project file: its one source file (the stand-ins build a file for one
// target framework).
using System.Collections.Generic;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiProjectFileSourceFilesEx
  {
    public static IEnumerable<IPsiSourceFile> ToSourceFiles(this IProjectFile projectFile)
    {
      var sourceFile = projectFile.ToSourceFile();
      return sourceFile == null ? new IPsiSourceFile[0] : new[] {sourceFile};
    }
  }
}
