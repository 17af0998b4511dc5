// Stand-in for the platform's registry of the kinds of a project's files.
namespace JetBrains.ProjectModel
{
  public interface IProjectFileTypes
  {
    /// <summary>The kind of the name; null for none.</summary>
    ProjectFileType GetFileType(string name);
  }
}
