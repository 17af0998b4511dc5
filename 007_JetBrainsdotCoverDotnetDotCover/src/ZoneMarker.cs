/*
 * Marks this namespace's zone as requiring the console runner entry point, dotCover core and
 * dotCover data access zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.dotCover.ConsoleRunner;
using JetBrains.dotCover.Core;
using JetBrains.dotCover.DataAccess;

namespace JetBrains.dotCover.DotnetDotCover
{
  [ZoneMarker]
  public class ZoneMarker :
    IRequire<IConsoleRunnerEntryPointEnvZone>,
    IRequire<IDotCoverCoreZone>,
    IRequire<IDotCoverDataAccessZone>
  {
  }
}
