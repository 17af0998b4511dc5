// Stand-in for the platform's handle of a project model element that outlives the element's instance.
namespace JetBrains.ProjectModel
{
  public class ProjectModelElementEnvoy
  {
  }
}
