/*
 * Declares that this namespace's components require the navigation zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services.Navigation;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Hyperlink;

[ZoneMarker]
public class ZoneMarker : IRequire<NavigationZone>
{
}
