// Stand-in for the platform's zone of the projects host's tracking of the disk.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.ProjectModel.ProjectsHost
{
  [ZoneDefinition]
  public interface IProjectsHostLiveTrackingZone : IZone
  {
  }
}
