/*
 * Zone marker that makes this namespace require IInternalVisibilityZone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.Internal
{
  [ZoneMarker]
  public class ZoneMaker : IRequire<IInternalVisibilityZone>
  {
  }
}
