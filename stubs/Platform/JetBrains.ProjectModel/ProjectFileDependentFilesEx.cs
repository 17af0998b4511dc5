// Stand-in for the platform's files that depend on a file (its designer or code-behind files): those of its folder
// whose properties name it as the file they depend upon.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.ProjectModel
{
  public static class ProjectFileDependentFilesEx
  {
    public static IList<IProjectFile> GetDependentFiles(this IProjectFile projectFile) =>
      projectFile.ParentFolder?.GetSubItems().OfType<IProjectFile>()
        .Where(file => string.Equals((file.Properties as Properties.ProjectFileProperties)?.DependsUponName, projectFile.Name, StringComparison.OrdinalIgnoreCase)).ToList()
      ?? new List<IProjectFile>();
  }
}
