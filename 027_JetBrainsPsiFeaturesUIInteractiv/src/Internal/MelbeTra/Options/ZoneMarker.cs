/*
 * Declares that this namespace's components require SweaZone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.MelbeTra.Options
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<SweaZone>
    {
    }
}
