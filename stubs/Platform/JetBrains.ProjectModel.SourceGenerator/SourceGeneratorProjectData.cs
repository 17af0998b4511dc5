// Stand-in for the platform's files that source generators made for a project.

namespace JetBrains.ProjectModel.SourceGenerator
{
  public class SourceGeneratorProjectData
  {
  }
}
