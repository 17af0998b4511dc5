// The zone of the editor's backend process that serves Visual Studio, which the backend's zone markers require.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.Protocol.Zones
{
  [ZoneDefinition]
  public interface IVisualStudioBackendZone : IZone
  {
  }
}
