// Stand-in for the zone of the IDE integration's components that work with Visual Studio's Roslyn workspace.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.SinceVs14.Zones
{
  public interface IRoslynAwareZone : IZone
  {
  }
}
