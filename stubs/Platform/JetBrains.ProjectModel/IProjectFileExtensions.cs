// Stand-in for the platform's kinds of a project's files by their extensions.
namespace JetBrains.ProjectModel
{
  public interface IProjectFileExtensions
  {
    /// <summary>The kind of the files of the extension (with its dot); the unknown kind when none is mapped.</summary>
    ProjectFileType GetFileType(string extensionWithDot);
  }
}
