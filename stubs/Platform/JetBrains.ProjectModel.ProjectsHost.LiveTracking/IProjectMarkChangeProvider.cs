// Stand-in for the platform's provider of the projects that a change of a file other than their own concerns (such as
// an imported file).
using System.Collections.Generic;
using JetBrains.Application.FileSystemTracker;

namespace JetBrains.ProjectModel.ProjectsHost.LiveTracking
{
  public interface IProjectMarkChangeProvider
  {
    IEnumerable<IProjectMark> GetChangedProjectMarks(FileSystemChangeDelta delta);
  }
}
