/*
 * Declares that components in this namespace require the projects host live tracking zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel.ProjectsHost;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.LiveTracking
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectsHostLiveTrackingZone>
  {
  }
}
