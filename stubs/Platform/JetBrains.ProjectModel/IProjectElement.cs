// Stand-in for the platform's element of a project (the project, a folder or a file): the project it is in.
namespace JetBrains.ProjectModel
{
  public interface IProjectElement : IProjectModelElement
  {
    IProject GetProject();
  }
}
