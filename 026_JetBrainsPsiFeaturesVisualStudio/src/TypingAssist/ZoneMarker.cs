/*
 * Declares that code in this namespace requires both the code-editing zone and the Visual Studio
 * 16 front-end environment zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.SinceVs16.Zones;
using JetBrains.MelbeTra.Feature.Services;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.TypingAssist
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<ICodeEditingZone>,
        IRequire<ISinceVs16FrontEnvZone>
    {
    }
}
