// Stand-in for the platform's request to collapse a node of the solution's tree.

namespace JetBrains.ProjectModel
{
  public class CollapseRequest
  {
  }
}
