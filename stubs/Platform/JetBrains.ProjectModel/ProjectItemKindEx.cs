// Stand-in for the platform's kind of a project item: a project, a folder or a file, as the item is.
namespace JetBrains.ProjectModel
{
  public static class ProjectItemKindEx
  {
    extension(IProjectItem item)
    {
      public ProjectItemKind Kind =>
        item is IProject ? ProjectItemKind.PROJECT : item is IProjectFolder ? ProjectItemKind.PHYSICAL_DIRECTORY : ProjectItemKind.PHYSICAL_FILE;
    }
  }
}
