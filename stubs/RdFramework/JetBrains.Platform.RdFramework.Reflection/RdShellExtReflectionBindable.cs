// Stand-in for the platform's protocol extension that binds itself through the protocol shell when it is made.
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.RdFramework.Reflection
{
  public abstract class RdShellExtReflectionBindable : RdExtReflectionBindableBase
  {
    protected RdShellExtReflectionBindable(Lifetime lifetime, IRdShell rd)
    {
      rd.InitBind(this, lifetime);
    }
  }
}
