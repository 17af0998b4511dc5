// Stand-in for the platform's edit of an item in a project file, made when it commits.
namespace JetBrains.ProjectModel.ProjectsHost
{
  public interface IProjectHostEditItemSession
  {
    void Commit();
  }
}
