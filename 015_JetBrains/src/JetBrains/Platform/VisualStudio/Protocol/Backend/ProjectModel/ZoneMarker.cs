/*
 * Marks this namespace as requiring the project-model zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone> {}
}
