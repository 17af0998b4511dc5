/*
 * Makes this namespace's unit-testing actions require the dotCover unit testing zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.dotCover.Ide.Core;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary.Actions.UnitTesting
{
  [ZoneMarker]
  // MelbeTra disable once UnusedMember.Global
  public class ZoneMarker : IRequire<IDotCoverUnitTestingZone>
  {
  }
}
