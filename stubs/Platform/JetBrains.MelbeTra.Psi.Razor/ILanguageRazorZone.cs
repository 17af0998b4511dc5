// Stand-in for the zone of the Razor language's support.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi.Razor
{
  public interface ILanguageRazorZone : IZone
  {
  }
}
