// Stand-in for the protocol framework's signal: a value fired on one side reaches the handlers on both.
using System;
using System.IO;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Platform.RdFramework.Impl
{
  public class RdSignal<T> : RdReactiveBase, IRdSignal<T>
  {
    private readonly CtxReadDelegate<T> myRead;
    private readonly CtxWriteDelegate<T> myWrite;
    private readonly Signal<T> mySignal = new Signal<T>();

    public RdSignal(CtxReadDelegate<T> read, CtxWriteDelegate<T> write)
    {
      myRead = read;
      myWrite = write;
    }

    /// <summary>Values through the registry of the protocol's serializers.</summary>
    public RdSignal() : this(Polymorphic<T>.Read, Polymorphic<T>.Write)
    {
    }

    /// <summary>A signal inside a value: its id is what is written.</summary>
    public static RdSignal<T> Read(SerializationCtx ctx, UnsafeReader reader) => Read(ctx, reader, Polymorphic<T>.Read, Polymorphic<T>.Write);

    public static RdSignal<T> Read(SerializationCtx ctx, UnsafeReader reader, CtxReadDelegate<T> read, CtxWriteDelegate<T> write) => new RdSignal<T>(read, write).Static(reader.ReadInt64());

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdSignal<T> value) => writer.Write(value.RdId);

    public void Fire(T value)
    {
      Send((ctx, writer) => myWrite(ctx, writer, value));
      mySignal.Fire(value);
    }

    public void Advise(Lifetime lifetime, Action<T> handler) => mySignal.Advise(lifetime, handler);

    public override void OnWireReceived(UnsafeReader reader) => mySignal.Fire(myRead(Ctx, reader));

    public override void Print(PrettyPrinter printer) => printer.Print("RdSignal");
  }
}
