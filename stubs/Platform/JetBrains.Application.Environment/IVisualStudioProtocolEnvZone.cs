// Stand-in for the platform's zone of the environment in which the IDE's processes talk over the protocol.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Application.Environment
{
  public interface IVisualStudioProtocolEnvZone : IZone
  {
  }
}
