/*
 * Zone marker that makes this namespace require the project model zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Protocol.BackToFront.ProjectModel
{
  [ZoneMarker]
  public class ZoneMarker: IRequire<IProjectModelZone>
  {
  }
}
