/*
 * Zone marker declaring that the components in this namespace require IDotCoverUnitTestingZone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.dotCover.Ide.Core;

namespace JetBrains.dotCover.Vs.Core.UnitTesting
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDotCoverUnitTestingZone>
  {
  }
}
