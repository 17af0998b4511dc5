// Stand-in for the feature services' occurrence of a project item (a file or folder found by a search, a project that a
// browser lists).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public class ProjectItemOccurrence : IOccurrence
  {
    public ProjectItemOccurrence(IProjectItem projectItem) => ProjectItem = projectItem;

    public IProjectItem ProjectItem { get; }

    public OccurrenceType OccurrenceType => OccurrenceType.Occurrence;

    public bool IsValid => ProjectItem.IsValid();

    public OccurrencePresentationOptions PresentationOptions { get; set; }

    public ISolution GetSolution() => ProjectItem.GetSolution();

    public string DumpToString() => ProjectItem.Name;
  }
}
