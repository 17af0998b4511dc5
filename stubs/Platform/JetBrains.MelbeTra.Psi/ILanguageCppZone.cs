// Stand-in for the zone of the C++ language's support.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi
{
  public interface ILanguageCppZone : IZone
  {
  }
}
