/*
 * Marks this namespace's components as available only when the project model zone is active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Wire.ProjectModel
{
  [ZoneMarker]
  // MelbeTra disable once UnusedType.Global
  public class ZoneMarker : IRequire<IProjectModelZone>
  {
  }
}
