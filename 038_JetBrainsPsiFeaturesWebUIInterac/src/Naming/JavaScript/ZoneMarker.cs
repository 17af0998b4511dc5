/*
 * Components in this namespace require the JavaScript language zone to be present.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Psi.JavaScript;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Naming.JavaScript
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageJavaScriptZone> { }
}
