/*
 * Ties this namespace's components to the project model zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone>
  {
  }
}
