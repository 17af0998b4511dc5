// Stand-in for the feature services' occurrence of a project item (a file or folder found by a search).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public class ProjectItemOccurrence
  {
    public ProjectItemOccurrence(IProjectItem projectItem) => ProjectItem = projectItem;

    public IProjectItem ProjectItem { get; }
  }
}
