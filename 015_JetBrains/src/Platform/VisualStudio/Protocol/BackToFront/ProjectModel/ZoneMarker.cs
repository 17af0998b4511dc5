/*
 * Zone marker declaring that this namespace requires IProjectModelZone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;

namespace Platform.VisualStudio.Protocol.BackToFront.ProjectModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone>
  {
  }
}
