/*
 * Declares that components in this namespace require IDotMemoryUnitServerZone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotMemoryUnit.Server
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDotMemoryUnitServerZone>
  {
  }
}
