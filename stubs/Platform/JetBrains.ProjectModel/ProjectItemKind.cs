// Stand-in for the platform's kinds of project items.
namespace JetBrains.ProjectModel
{
  public enum ProjectItemKind
  {
    PHYSICAL_FILE,
    PHYSICAL_DIRECTORY,
    PROJECT
  }
}
