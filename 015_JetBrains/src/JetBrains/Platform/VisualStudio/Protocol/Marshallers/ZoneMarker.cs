/*
 * Places this namespace in a zone that requires the Rd framework zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IRdFrameworkZone>
  {
    
  }
}
