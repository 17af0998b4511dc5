/*
 * Places this namespace's components under the Visual Studio environment zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.VsIntegration.Shell.Zones;

namespace JetBrains.dotCover.Vs.Integration
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<IVisualStudioEnvZone>
    {
    }
}
