/*
 * Zone marker that loads the endpoints viewer only when the C# language, route template language
 * and ASP.NET MVC zones are all present.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal.EndpointsViewer
{
  using JetBrains.Application.BuildScript.Application.Zones;
  using JetBrains.MelbeTra.Psi.Asp.Mvc;
  using JetBrains.MelbeTra.Psi.AspRouteTemplates;
  using JetBrains.MelbeTra.Psi.CSharp;

  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageCSharpZone>, IRequire<ILanguageRouteTemplateZone>, IRequire<IAspMvcZone>
  {
  }
}
