// Stand-in for the memory unit-testing framework's contract of its client: the type that makes the proxies through
// which the framework in the test process reaches the server.
using System;

namespace JetBrains.dotMemoryUnit.Client
{
  public static class Contract
  {
    private static Type ourProxyType;

    public static void SetDotMemoryUnitFrameworkProxyType(Type type)
    {
      ourProxyType = type;
    }
  }
}
