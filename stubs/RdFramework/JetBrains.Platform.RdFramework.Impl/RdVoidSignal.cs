// Stand-in for the protocol framework's signal of events that carry no value.
using System;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Platform.RdFramework.Impl
{
  public class RdVoidSignal : RdSignal<RdVoid>, IVoidSource
  {
    public RdVoidSignal() : base(Serializers.ReadVoid, Serializers.WriteVoid)
    {
    }

    public void Fire() => Fire(RdVoid.Instance);

    public void Advise(Lifetime lifetime, Action handler) => Advise(lifetime, value => handler());

    /// <summary>A signal inside a value: its id is what is written.</summary>
    public new static RdVoidSignal Read(SerializationCtx ctx, UnsafeReader reader) => new RdVoidSignal().Static(reader.ReadInt64());

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdVoidSignal value) => writer.Write(value.RdId);
  }
}
