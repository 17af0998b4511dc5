// Stand-in for the zone of Visual Studio's debugger, which the host activates.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Feature.Services.DebuggerVs
{
  public interface IVsDebuggerZone : IZone
  {
  }
}
