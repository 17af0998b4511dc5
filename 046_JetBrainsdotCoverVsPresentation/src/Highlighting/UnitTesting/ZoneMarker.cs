/*
 * Ties these components to the dotCover unit-testing zone, which they require.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.dotCover.Ide.Core;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.UnitTesting
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDotCoverUnitTestingZone>
  {
  }
}
