// Stand-in for the protocol framework's bindable entity (the newer namespace): gets its id, then is bound below a
// parent for a lifetime.
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Rd.Base
{
  public interface IRdBindable : IRdDynamic
  {
    RdId RdId { get; }

    bool IsBound { get; }

    /// <summary>Takes the id; the ids of the entity's own members are mixed from it.</summary>
    void Identify(IIdentities ids, RdId id);

    void Bind(Lifetime lifetime, IRdDynamic parent, string name);
  }
}
