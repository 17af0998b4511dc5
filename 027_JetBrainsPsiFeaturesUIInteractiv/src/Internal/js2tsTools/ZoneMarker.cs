/*
 * Zone marker requiring both the JavaScript and C# language zones for the js2ts action here.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.JavaScript;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.js2tsTools
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageJavaScriptZone>, IRequire<ILanguageCSharpZone>
  {
  }
}
