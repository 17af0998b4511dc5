// Stand-in for the zone of the HTML language.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi.Html
{
  public interface ILanguageHtmlZone : IZone
  {
  }
}
