// Stand-in for the protocol framework's bindable base (the newer namespace): reaches the protocol through its parent
// and binds its members in Init.
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;

namespace JetBrains.Rd.Base
{
  public abstract class RdBindableBase : IRdBindable
  {
    public RdId RdId { get; private set; }

    public IProtocol Protocol { get; private set; }

    /// <summary>The names from the top-level entity down to this one.</summary>
    public string Location { get; private set; }

    public bool IsBound => Protocol != null;

    protected Lifetime BindLifetime { get; private set; }

    public virtual void Identify(IIdentities ids, RdId id)
    {
      RdId = id;
    }

    public void Bind(Lifetime lifetime, IRdDynamic parent, string name)
    {
      Protocol = parent.Protocol;
      Location = parent is RdBindableBase owner ? owner.Location + "." + name : name;
      BindLifetime = lifetime;
      lifetime.OnTermination(() => Protocol = null);
      Init(lifetime);
    }

    protected virtual void Init(Lifetime lifetime)
    {
    }

    public override string ToString() => GetType().Name + " (" + (Location ?? "unbound") + ")";
  }
}
