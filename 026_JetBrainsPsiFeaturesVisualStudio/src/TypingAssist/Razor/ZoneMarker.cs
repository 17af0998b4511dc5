/*
 * Limits the Razor typing-assist components in this namespace to setups where the Razor language
 * zone is present.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.SinceVs16.Zones;
using JetBrains.MelbeTra.Psi.Razor;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.TypingAssist.Razor
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<ILanguageRazorZone>
    {
    }
}
