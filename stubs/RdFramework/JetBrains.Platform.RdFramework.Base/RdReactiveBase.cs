// Stand-in for the protocol framework's reactive entity: has an id, and once bound gets the wire's messages for it.
using System;
using System.IO;
using JetBrains.Lifetimes;
using JetBrains.Rd.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Platform.RdFramework.Base
{
  public abstract class RdReactiveBase : RdBindableBase, IRdWireable
  {
    /// <summary>Zero until given: a fixed id for the model's own members, the next free one for the rest.</summary>
    public long RdId { get; set; }

    protected Lifetime BindLifetime { get; private set; }

    /// <summary>Kept for the model's sake: every message is handled in order on the wire's one thread.</summary>
    public bool Async { get; set; }

    protected override void Init(Lifetime lifetime)
    {
      BindLifetime = lifetime;
      Protocol.Wire.Advise(lifetime, this);
    }

    public override void Identify(IIdentities ids)
    {
      if (RdId == 0)
        RdId = ids.Next();
    }

    public override void Identify(IIdentities ids, RdFramework.RdId id)
    {
      RdId = id.Value;
      Identify(ids);
    }

    public abstract void OnWireReceived(UnsafeReader reader);

    protected SerializationCtx Ctx => new SerializationCtx(Protocol.Serializers);

    /// <summary>Sends to the same entity on the other side; nothing while unbound.</summary>
    protected void Send(Action<SerializationCtx, UnsafeWriter> write)
    {
      var protocol = Protocol;
      if (protocol != null)
        protocol.Wire.Send(RdId, writer => write(new SerializationCtx(protocol.Serializers), writer));
    }

    /// <summary>A value that is itself bindable gets ids (when it has none) and is bound below this entity.</summary>
    protected void BindValue(object value, Lifetime lifetime)
    {
      if (value is IRdBindable bindable && Protocol != null)
      {
        bindable.Identify(Protocol.Identities);
        bindable.Bind(lifetime, this, "$");
      }
    }
  }
}
