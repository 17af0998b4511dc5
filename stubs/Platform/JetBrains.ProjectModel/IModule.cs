// Stand-in for the platform's module: what a project can refer to (another project, an assembly).
namespace JetBrains.ProjectModel
{
  public interface IModule : IProjectModelElement
  {
  }
}
