// Stand-in for the coverage workspace's zone of the internal toolkit, the explorers of a snapshot's sections that the
// maker's own builds turn on.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.Workspace.Project.BuildScript.Application.Zones
{
  [ZoneDefinition]
  public interface IDotCoverInternalToolkitZone : IZone
  {
  }
}
