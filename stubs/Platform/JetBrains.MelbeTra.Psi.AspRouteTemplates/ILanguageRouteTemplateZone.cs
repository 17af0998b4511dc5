// Stand-in for the zone of the language of ASP.NET route templates.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi.AspRouteTemplates
{
  public interface ILanguageRouteTemplateZone : IZone
  {
  }
}
