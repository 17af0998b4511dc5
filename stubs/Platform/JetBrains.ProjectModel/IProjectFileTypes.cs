// Stand-in for the platform's registry of the kinds of a project's files.
namespace JetBrains.ProjectModel
{
  public interface IProjectFileTypes
  {
  }
}
