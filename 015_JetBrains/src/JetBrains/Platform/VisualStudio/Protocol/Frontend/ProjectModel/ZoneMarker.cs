/*
 * Zone marker requiring the project model zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel
{
  [ZoneMarker]
  public class ZoneMarker: IRequire<IProjectModelZone>
  {
  }

}
