/*
 * Zone marker declaring that this namespace requires the project-model and CLR 4 zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.ProjectModel.MsBuild
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone>, IRequire<ISinceClr4Zone>
  {
  }
}
