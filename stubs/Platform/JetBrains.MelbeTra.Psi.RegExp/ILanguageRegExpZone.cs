// Stand-in for the zone of the regular expressions language's support.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi.RegExp
{
  public interface ILanguageRegExpZone : IZone
  {
  }
}
