/*
 * Zone marker that limits this namespace's components to hosts where the navigation zone is
 * active.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Inspection
{
  using JetBrains.Application.BuildScript.Application.Zones;
  using JetBrains.MelbeTra.Feature.Services.Navigation;

  [ZoneMarker]
  public class ZoneMarker : IRequire<NavigationZone>
  {
  }
}
