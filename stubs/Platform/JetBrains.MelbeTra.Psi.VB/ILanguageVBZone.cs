// Stand-in for the zone of the Visual Basic language.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi.VB
{
  public interface ILanguageVBZone : IZone
  {
  }
}
