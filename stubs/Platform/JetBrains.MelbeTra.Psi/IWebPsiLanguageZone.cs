// Stand-in for the zone of the web languages.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi
{
  public interface IWebPsiLanguageZone : IZone
  {
  }
}
