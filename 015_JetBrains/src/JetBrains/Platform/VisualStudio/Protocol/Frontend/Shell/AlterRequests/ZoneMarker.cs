/*
 * Zone marker requiring the Rd framework zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.AlterRequests
{
  [ZoneMarker]
  public class ZoneMarker: IRequire<IRdFrameworkZone>
  {
  }
}
