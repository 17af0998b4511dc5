// Stand-in for the protocol framework's signal (the newer namespace): a value fired on one side reaches the handlers
// on both.
using System;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Rd.Base;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;

namespace JetBrains.Rd.Impl
{
  public class RdSignal<T> : RdReactiveBase, ISignal<T>
  {
    private readonly Signal<T> mySignal = new Signal<T>();

    public RdSignal()
    {
    }

    public RdSignal(CtxReadDelegate<T> readValue, CtxWriteDelegate<T> writeValue)
    {
      ReadValue = readValue;
      WriteValue = writeValue;
    }

    public CtxReadDelegate<T> ReadValue { get; set; }

    public CtxWriteDelegate<T> WriteValue { get; set; }

    public void Fire(T value)
    {
      Send((ctx, writer) => WriteValue(ctx, writer, value));
      mySignal.Fire(value);
    }

    public void Advise(Lifetime lifetime, Action<T> handler) => mySignal.Advise(lifetime, handler);

    protected override void OnWireReceived(UnsafeReader reader) => mySignal.Fire(ReadValue(Ctx, reader));

    internal override void UseSerializers(ReflectionSerializers serializers)
    {
      ReadValue = ReadValue ?? serializers.GetReader<T>();
      WriteValue = WriteValue ?? serializers.GetWriter<T>();
    }
  }
}
