/*
 * Zone marker requiring the internal visibility zone and the project model zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ProjectModel;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.NuGet.Internal
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>, IRequire<IProjectModelZone>
  {
  }
}
