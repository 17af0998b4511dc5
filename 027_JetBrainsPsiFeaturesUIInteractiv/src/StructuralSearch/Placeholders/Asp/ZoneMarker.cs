/*
 * Zone marker making the ASP placeholder editors require the ASP, JavaScript and CSS language
 * zones together.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Psi.Asp;
using JetBrains.MelbeTra.Psi.Css;
using JetBrains.MelbeTra.Psi.JavaScript;

namespace JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders.Asp
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageAspZone>, IRequire<ILanguageJavaScriptZone>, IRequire<ILanguageCssZone>
  {
  }
}
