/*
 * Marks the root zone, which requires the entry-point zone that the program's host is created
 * with.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.StandaloneRunner
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<IStandaloneRunnerEntryPointEnvZone>
    {
    }
}
