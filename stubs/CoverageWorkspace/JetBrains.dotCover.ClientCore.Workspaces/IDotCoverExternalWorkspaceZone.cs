// Stand-in for the zone of the coverage tool's workspaces whose host runs in another process.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.ClientCore.Workspaces
{
  public interface IDotCoverExternalWorkspaceZone : IZone
  {
  }
}
