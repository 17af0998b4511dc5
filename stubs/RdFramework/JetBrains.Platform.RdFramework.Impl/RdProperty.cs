// Stand-in for the protocol framework's property: a value set on one side is sent to the other; a value that is
// itself bindable is bound for as long as it stays the value.
using System;
using System.IO;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Platform.RdFramework.Impl
{
  public class RdProperty<T> : RdReactiveBase, IRdProperty<T>
  {
    private readonly CtxReadDelegate<T> myRead;
    private readonly CtxWriteDelegate<T> myWrite;
    private readonly Signal<T> myChange = new Signal<T>();
    private readonly object myLock = new object();
    private T myValue;
    private bool myHasValue;
    private LifetimeDefinition myValueLifetime;

    public RdProperty(CtxReadDelegate<T> read, CtxWriteDelegate<T> write)
    {
      myRead = read;
      myWrite = write;
    }

    /// <summary>Values through the registry of the protocol's serializers.</summary>
    public RdProperty() : this(Polymorphic<T>.Read, Polymorphic<T>.Write)
    {
    }

    /// <summary>A property inside a value: its id is what is written; its value comes over the wire once bound.</summary>
    public static RdProperty<T> Read(SerializationCtx ctx, UnsafeReader reader) => Read(ctx, reader, Polymorphic<T>.Read, Polymorphic<T>.Write);

    public static RdProperty<T> Read(SerializationCtx ctx, UnsafeReader reader, CtxReadDelegate<T> read, CtxWriteDelegate<T> write) => new RdProperty<T>(read, write).Static(reader.ReadInt64());

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdProperty<T> value) => writer.Write(value.RdId);

    /// <summary>Kept for the model's sake; every value is sent whole.</summary>
    public bool OptimizeNested { get; set; }

    public T Value
    {
      get
      {
        lock (myLock)
          return myValue;
      }
      set => Set(value, true);
    }

    /// <summary>The value, or none while it has none.</summary>
    public Maybe<T> Maybe
    {
      get
      {
        lock (myLock)
          return myHasValue ? new Maybe<T>(myValue) : default;
      }
    }

    public void Advise(Lifetime lifetime, Action<T> handler)
    {
      myChange.Advise(lifetime, handler);
      bool hasValue;
      T value;
      lock (myLock)
      {
        hasValue = myHasValue;
        value = myValue;
      }
      if (hasValue)
        handler(value);
    }

    protected override void Init(Lifetime lifetime)
    {
      base.Init(lifetime);
      lock (myLock)
        if (!myHasValue)
          return;
      Set(myValue, true);
    }

    public override void Identify(IIdentities ids)
    {
      base.Identify(ids);
      (myValue as IRdBindable).IdentifyEx(ids);
    }

    public override void OnWireReceived(UnsafeReader reader) => Set(myRead(Ctx, reader), false);

    private void Set(T value, bool local)
    {
      lock (myLock)
      {
        myValue = value;
        myHasValue = true;
        myValueLifetime?.Terminate();
        myValueLifetime = null;
        if (IsBound)
        {
          myValueLifetime = JetBrains.DataFlow.Lifetimes.Define(BindLifetime);
          BindValue(value, myValueLifetime.Lifetime);
          if (local)
            Send((ctx, writer) => myWrite(ctx, writer, value));
        }
      }
      myChange.Fire(value);
    }

    public override void Print(PrettyPrinter printer) => printer.PrintValue(Value);
  }
}
