// Stand-in for the platform's project of a build session: its project file and its build events.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public class BuildSessionProject
  {
    public BuildSessionProject(FileSystemPath fullPath)
    {
      FullPath = fullPath;
    }

    public FileSystemPath FullPath { get; }

    public IList<SolBuildEvent> BuildEvents { get; } = new List<SolBuildEvent>();
  }
}
