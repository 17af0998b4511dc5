// Stand-in for the zone of the code analysis (daemon) engine.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  public interface DaemonEngineZone : IZone
  {
  }
}
