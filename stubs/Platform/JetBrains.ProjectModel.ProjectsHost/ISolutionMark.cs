// Stand-in for the platform's mark of the solution that the projects host loads: its file and its projects' marks.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.ProjectModel.ProjectsHost
{
  public interface ISolutionMark
  {
    VirtualFileSystemPath Location { get; }

    IList<IProjectMark> ProjectMarks { get; }
  }
}
