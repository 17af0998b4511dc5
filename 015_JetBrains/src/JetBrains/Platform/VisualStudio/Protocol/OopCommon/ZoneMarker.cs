/*
 * Components in this namespace need both Zones.IMelbeTraOOPModeZone and the Rd framework zone to
 * be active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Platform.VisualStudio.Protocol.OopCommon
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<Zones.IMelbeTraOOPModeZone>, IRequire<IRdFrameworkZone>
  {
  }
}
