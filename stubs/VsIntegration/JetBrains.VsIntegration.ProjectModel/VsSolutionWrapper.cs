// Stand-in for the IDE integration's wrapper of Visual Studio's solution (a base layer, not rebuilt), which the project
// model's description builders may be handed.
namespace JetBrains.VsIntegration.ProjectModel
{
  public class VsSolutionWrapper
  {
  }
}
