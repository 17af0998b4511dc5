/*
 * Requires both the Visual Studio backend zone and the Rd framework zone for this namespace's
 * components.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Platform.VisualStudio.Backend
{
  [ZoneMarker]
  public class ZoneMarker :
    IRequire<IVisualStudioBackendZone>,
    IRequire<IRdFrameworkZone>
  {
  }
}
