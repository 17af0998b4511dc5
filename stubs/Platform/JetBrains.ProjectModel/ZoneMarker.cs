// Stand-in for the project model's zone marker: the project model's components are there only in its zone.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.ProjectModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone>
  {
  }
}
