/*
 * Zone marker declaring that this namespace requires IDotCoverVisualStudioCoreZone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.Vs.Core
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDotCoverVisualStudioCoreZone>
  {
  }
}
