/*
 * Marks this namespace's components as needing the dotCover internal toolkit zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.dotCover.Workspace.Project.BuildScript.Application.Zones;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDotCoverInternalToolkitZone>
  {
  }
}
