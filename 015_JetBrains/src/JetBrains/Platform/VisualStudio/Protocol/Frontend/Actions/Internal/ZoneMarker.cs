/*
 * Marks parts in this namespace as requiring the internal visibility zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions.Internal
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>
  {
  }
}
