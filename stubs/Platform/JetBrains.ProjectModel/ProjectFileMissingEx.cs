// Stand-in for the platform's state of a project file that the project names but that is not on disk.
namespace JetBrains.ProjectModel
{
  public static class ProjectFileMissingEx
  {
    extension(IProjectFile file)
    {
      /// <summary>True when the project names the file but it is not on disk.</summary>
      public bool IsMissing => !file.Location.ExistsFile;
    }
  }
}
