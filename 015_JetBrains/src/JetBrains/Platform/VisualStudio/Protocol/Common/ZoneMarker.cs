/*
 * Marks this namespace's parts as requiring the IRdFrameworkZone zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Platform.VisualStudio.Protocol.Common
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IRdFrameworkZone>
  {
  }
}
