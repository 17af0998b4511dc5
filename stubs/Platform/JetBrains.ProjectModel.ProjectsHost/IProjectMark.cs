// Stand-in for the platform's mark of a project that the projects host loads: its GUID, name and file (a solution
// folder has none).
using System;
using JetBrains.Util;

namespace JetBrains.ProjectModel.ProjectsHost
{
  public interface IProjectMark
  {
    Guid Guid { get; }

    string Name { get; }

    VirtualFileSystemPath Location { get; }

    bool IsSolutionFolder { get; }
  }
}
