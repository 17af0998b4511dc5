/*
 * Zone marker requiring the internal visibility zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone> 
  {
  }
}
