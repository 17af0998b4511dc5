// Stand-in for the zone of the CSS language's support.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi.Css
{
  public interface ILanguageCssZone : IZone
  {
  }
}
