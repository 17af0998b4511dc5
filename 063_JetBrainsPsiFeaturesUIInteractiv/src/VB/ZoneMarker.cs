/*
 * Marks the components in this namespace as needing the VB language zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Psi.VB;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.VB
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageVBZone>
  {
  }
}
