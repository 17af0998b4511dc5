/*
 * Restricts this namespace's components to the dotCover Visual Studio UI zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.dotCover.Vs.Presentation;

namespace JetBrains.dotCover.Vs.Integration.Components
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<IDotCoverVisualStudioUIZone>
    {
    }
}
