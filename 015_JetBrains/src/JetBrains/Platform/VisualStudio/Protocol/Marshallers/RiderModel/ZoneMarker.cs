/*
 * Places this namespace in a zone that requires the Rider model zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Rider.Model;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers.RiderModel
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IRiderModelZone>
  {
    
  }
}
