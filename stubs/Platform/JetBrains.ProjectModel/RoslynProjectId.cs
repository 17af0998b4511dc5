// Stand-in for the platform's id of a project as the compiler's workspace knows it.

namespace JetBrains.ProjectModel
{
  public class RoslynProjectId
  {
  }
}
