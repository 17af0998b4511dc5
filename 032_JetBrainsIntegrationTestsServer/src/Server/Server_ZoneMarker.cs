/*
 * Components here load only where both required zones are active.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.IntegrationTestsServer.Server
{
  [ZoneMarker]
  public class Server_ZoneMarker : IRequire<IUIInteractiveEnvZone>, IRequire<IInTestServerZone>
  {
  }
}
