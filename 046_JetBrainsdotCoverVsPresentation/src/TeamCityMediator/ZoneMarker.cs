/*
 * Declares that components in this namespace require the coverage snapshot handler zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services.Integration;

namespace JetBrains.dotCover.Vs.Presentation.TeamCityMediator
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ICoverageSnapshotHandlerZone>
  {
  }
}
