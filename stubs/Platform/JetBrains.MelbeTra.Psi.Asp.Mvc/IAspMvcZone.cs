// Stand-in for the zone of ASP.NET MVC support.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Psi.Asp.Mvc
{
  public interface IAspMvcZone : IZone
  {
  }
}
