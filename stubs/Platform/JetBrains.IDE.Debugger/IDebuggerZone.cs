// Stand-in for the zone of the IDE's debugger support.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.IDE.Debugger
{
  public interface IDebuggerZone : IZone
  {
  }
}
