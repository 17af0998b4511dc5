// Stand-in for the platform's zone of the project model.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.ProjectModel
{
  public interface IProjectModelZone : IZone
  {
  }
}
