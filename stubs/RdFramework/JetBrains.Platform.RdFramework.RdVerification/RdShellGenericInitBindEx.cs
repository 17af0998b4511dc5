// Stand-in for the protocol shell's binding of an extension named by its type: bound as any other, for the lifetime.
using JetBrains.Lifetimes;
using JetBrains.Rd.Base;

namespace JetBrains.Platform.RdFramework.RdVerification
{
  public static class RdShellGenericInitBindEx
  {
    public static void InitBind<T>(this RdShell rdShell, T bindable, Lifetime lifetime) where T : IRdBindable =>
      rdShell.InitBind(bindable, lifetime);
  }
}
