// Stand-in for the platform's id of a NuGet package.

namespace JetBrains.ProjectModel
{
  public class NugetId
  {
  }
}
