/*
 * Restricts this namespace's components to hosts where both the dotCover unit testing zone and the
 * VS10+ shell zone are present.
 */
#nullable enable
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.dotCover.Ide.Core;
using JetBrains.Platform.VisualStudio.SinceVs10.Shell.Zones;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting;

[ZoneMarker]
public class ZoneMarker : IRequire<IDotCoverUnitTestingZone>, IRequire<ISinceVs10EnvZone>
{
}
