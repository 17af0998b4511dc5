// Stand-in for the platform's registrar of the protocol shell: the proxy generator that proxies of [RdRpc] interfaces
// are made with.
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.RdFramework.RdVerification
{
  public static class RdShellRegistrar
  {
    public static readonly ProxyGenerator ProxyGenerator = new ProxyGenerator();
  }
}
