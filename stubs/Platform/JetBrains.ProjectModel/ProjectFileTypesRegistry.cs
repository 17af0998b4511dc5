// Stand-in for the platform's registry of the kinds of a project's files: the kinds that the stand-ins define, each by
// its name (its class's name without "ProjectFileType", in any case).
using System;
using System.Linq;
using JetBrains.Application;

namespace JetBrains.ProjectModel
{
  [ShellComponent]
  public class ProjectFileTypesRegistry : IProjectFileTypes
  {
    public ProjectFileType GetFileType(string name) =>
      typeof(ProjectFileType).Assembly.GetTypes()
        .Where(type => typeof(ProjectFileType).IsAssignableFrom(type) && !type.IsAbstract &&
                       string.Equals(type.Name, name + nameof(ProjectFileType), StringComparison.OrdinalIgnoreCase))
        .Select(type => type.GetField("Instance")?.GetValue(null) as ProjectFileType)
        .FirstOrDefault(kind => kind != null);
  }
}
