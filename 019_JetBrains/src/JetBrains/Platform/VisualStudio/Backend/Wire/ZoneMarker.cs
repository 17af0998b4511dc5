/*
 * Places this namespace's components in the out-of-process Visual Studio backend environment zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.Protocol.BuildScript;

namespace JetBrains.Platform.VisualStudio.Backend.Wire
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IVisualStudioBackendOutOfProcessEnvZone>
  {
  }
}
