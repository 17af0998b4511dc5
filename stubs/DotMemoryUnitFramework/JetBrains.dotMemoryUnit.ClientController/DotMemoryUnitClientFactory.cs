// Stand-in for the memory unit-testing framework's factory of the client's proxies to the server, which the framework
// in the test process makes; the server only names its type.
namespace JetBrains.dotMemoryUnit.ClientController
{
  public static class DotMemoryUnitClientFactory
  {
  }
}
