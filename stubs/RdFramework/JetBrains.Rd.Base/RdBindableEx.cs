// Stand-in for the protocol framework's binding of a top-level entity (the newer namespace): bound right below the
// protocol.
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Rd.Base
{
  public static class RdBindableEx
  {
    public static void BindTopLevel(this IRdBindable entity, Lifetime lifetime, IProtocol protocol, string name) => entity.Bind(lifetime, protocol, name);
  }
}
