// Stand-in for the platform's module of an SDK, which the project model shows as a node but which is no project.
namespace JetBrains.ProjectModel
{
  public interface ISdkModule : IProject
  {
  }
}
