/*
 * Makes the HTML placeholder editors in this namespace require the HTML language zone.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.Html
{
  using JetBrains.Application.BuildScript.Application.Zones;
  using JetBrains.MelbeTra.Psi.Html;

  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageHtmlZone> { }
}
