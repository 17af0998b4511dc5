/*
 * Declares that the components here require the IVisualStudioBackendEnvZone zone.
 */
using Platform.VisualStudio.Protocol.Zones;
using JetBrains.Application.BuildScript.Application.Zones;

namespace Platform.VisualStudio.Backend
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IVisualStudioBackendEnvZone>
  {
  }
}
