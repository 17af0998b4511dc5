// Stand-in for the platform's manager of the solutions that the shell opens (the host's; the parts only hand it on).
namespace JetBrains.ProjectModel
{
  public class SolutionsManager
  {
  }
}
