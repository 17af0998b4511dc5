/*
 * Declares that code in this namespace requires the Visual Studio text-controls zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.VsIntegration.Zones;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.TextControl
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<IVsTextControlsZone>
    {
    }
}
