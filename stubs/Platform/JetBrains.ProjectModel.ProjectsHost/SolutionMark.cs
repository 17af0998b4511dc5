// Stand-in for the platform's mark of the solution that the projects host loads.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.ProjectModel.ProjectsHost
{
  public class SolutionMark : ISolutionMark
  {
    public SolutionMark(VirtualFileSystemPath location, IList<IProjectMark> projectMarks)
    {
      Location = location;
      ProjectMarks = projectMarks;
    }

    public VirtualFileSystemPath Location { get; }

    public IList<IProjectMark> ProjectMarks { get; }
  }
}
