// The environment zone of the editor's backend when it runs in a process of its own, connected to Visual Studio over the
// wire; the wire's zone marker requires it.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.Protocol.BuildScript
{
  [ZoneDefinition]
  public interface IVisualStudioBackendOutOfProcessEnvZone : IZone
  {
  }
}
