// Stand-in for the platform's change that the projects host found in a project on disk: the project's mark with its
// new description and references.
using JetBrains.ProjectModel.Update;

namespace JetBrains.ProjectModel.ProjectsHost
{
  public class ProjectHostChange
  {
    public ProjectHostChange(IProjectMark projectMark, IProjectDescriptor descriptor, IProjectReferencesDescriptor references)
    {
      ProjectMark = projectMark;
      Descriptor = descriptor;
      References = references;
    }

    public IProjectMark ProjectMark { get; }

    public IProjectDescriptor Descriptor { get; }

    public IProjectReferencesDescriptor References { get; }
  }
}
