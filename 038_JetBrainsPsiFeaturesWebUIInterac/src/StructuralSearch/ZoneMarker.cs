/*
 * Declares which zone this structural-search namespace depends on, so its parts load only
 * alongside that zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.JavaScript.StructuralSearch;
using JetBrains.MelbeTra.Feature.Services.Web.StructuralSearch;
using JetBrains.MelbeTra.Psi.JavaScript.LanguageImpl;

namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch
{
  /// <summary>
  /// The requirement names the navigation zone with its full name.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<JetBrains.MelbeTra.Feature.Services.Navigation.NavigationZone>
  {
  }
}
