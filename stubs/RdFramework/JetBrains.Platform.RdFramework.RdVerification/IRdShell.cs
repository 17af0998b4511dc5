// Stand-in for the platform's shell of the protocol: binds the process's reflection-bound models to its protocol.
using JetBrains.Lifetimes;
using JetBrains.Rd.Base;

namespace JetBrains.Platform.RdFramework.RdVerification
{
  public interface IRdShell
  {
    IProtocol Protocol { get; }

    void InitBind(IRdBindable bindable, Lifetime lifetime);
  }
}
