/*
 * Marks this namespace's components as requiring the RD framework zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IRdFrameworkZone> { }
}
