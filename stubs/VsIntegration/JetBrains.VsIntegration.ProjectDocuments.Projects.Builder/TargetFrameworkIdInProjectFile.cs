// Stand-in for the IDE integration's project model builder's service (TargetFrameworkIdInProjectFile, a base layer, not rebuilt), which the
// description builders are handed.
namespace JetBrains.VsIntegration.ProjectDocuments.Projects.Builder
{
  public class TargetFrameworkIdInProjectFile
  {
  }
}
