// Stand-in for the zone of the IDE integration's Razor typing assist: its parts load only where the Razor language is.
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Psi.Razor;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs11.TypingAssist.Razor
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageRazorZone>
  {
  }
}
