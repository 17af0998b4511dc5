// Stand-in for the platform's zone of NuGet support in the project model.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.ProjectModel.NuGet
{
  public interface INuGetZone : IZone
  {
  }
}
