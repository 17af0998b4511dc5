// Stand-in for the zone of the ASP.NET language's support.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi.Asp
{
  public interface ILanguageAspZone : IZone
  {
  }
}
