/*
 * Zone marker making this namespace require IInternalVisibilityZone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace Platform.VisualStudio.Protocol.FrontToBack.Internal
{
  [ZoneMarker]
  public class ZoneMaker : IRequire<IInternalVisibilityZone>
  {
  }
}
