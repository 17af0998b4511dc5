// Stand-in for the protocol framework's bindable entity: gets ids, then is bound to a parent for a lifetime.
using JetBrains.Lifetimes;

namespace JetBrains.Platform.RdFramework.Base
{
  public interface IRdBindable : IRdDynamic
  {
    void Identify(IIdentities ids);

    void Bind(Lifetime lifetime, IRdDynamic parent, string name);
  }
}
