/*
 * Zone marker that makes components in this namespace require the project model and Rd framework
 * zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Backend.SinceVs15
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone>, IRequire<IRdFrameworkZone>
  {
  }
}
