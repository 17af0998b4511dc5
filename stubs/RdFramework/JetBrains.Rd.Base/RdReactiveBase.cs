// Stand-in for the protocol framework's reactive entity (the newer namespace): once bound it gets the wire's messages
// for its id, and sends to the same entity on the other side.
using System;
using System.IO;
using JetBrains.Lifetimes;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;

namespace JetBrains.Rd.Base
{
  public abstract class RdReactiveBase : RdBindableBase, IRdWireable
  {
    long IRdWireable.RdId => RdId.Value;

    protected override void Init(Lifetime lifetime)
    {
      Protocol.Wire.Advise(lifetime, this);
    }

    /// <summary>A message of the wire, read on with the newer reader from where the wire's reader stands.</summary>
    void IRdWireable.OnWireReceived(JetBrains.Util.PersistentMap.UnsafeReader reader) => OnWireReceived(new UnsafeReader(reader.BaseStream));

    protected abstract void OnWireReceived(UnsafeReader reader);

    protected SerializationCtx Ctx => new SerializationCtx(Protocol, null);

    /// <summary>Sends to the same entity on the other side; nothing while unbound.</summary>
    protected void Send(Action<SerializationCtx, UnsafeWriter> write)
    {
      var protocol = Protocol;
      if (protocol == null)
        return;
      var payload = new MemoryStream();
      using (var writer = new UnsafeWriter(payload))
        write(new SerializationCtx(protocol, null), writer);
      protocol.Wire.Send(RdId.Value, writer => writer.Write(payload.ToArray()));
    }

    /// <summary>A value that is itself bindable gets the next free id (when it has none) and is bound below this
    /// entity until the value's lifetime or the binding ends.</summary>
    protected void BindValue(object value, Lifetime lifetime)
    {
      if (!(value is IRdBindable bindable) || Protocol == null)
        return;
      if (bindable.RdId.IsNil)
        bindable.Identify(Protocol.Identities, new RdId(Protocol.Identities.Next()));
      var definition = Lifetime.Define(BindLifetime, "value");
      lifetime.OnTermination(definition.Terminate);
      bindable.Bind(definition.Lifetime, this, "$");
    }

    /// <summary>Gives the readers and writers of the values that the entity carries, where it has none yet.</summary>
    internal virtual void UseSerializers(ReflectionSerializers serializers)
    {
    }
  }
}
