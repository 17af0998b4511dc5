/*
 * Marks this namespace's components as requiring the JavaScript language zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services;
using JetBrains.MelbeTra.Psi.JavaScript;

namespace JetBrains.PsiFeatures.Web.UIInteractive.OptionPages.JavaScript
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageJavaScriptZone>
  {
  }
}
