// Stand-in for the protocol framework's property (the newer namespace): a value set on one side is sent to the other;
// a value that is itself bindable is bound for as long as it stays the value.
using System;
using System.Collections.Generic;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Rd.Base;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;

namespace JetBrains.Rd.Impl
{
  public class RdProperty<T> : RdReactiveBase, IViewableProperty<T>
  {
    private readonly Signal<T> myChange = new Signal<T>();
    private readonly object myLock = new object();
    private T myValue;
    private LifetimeDefinition myValueLifetime;

    public RdProperty()
    {
    }

    public RdProperty(CtxReadDelegate<T> readValue, CtxWriteDelegate<T> writeValue)
    {
      ReadValue = readValue;
      WriteValue = writeValue;
    }

    public CtxReadDelegate<T> ReadValue { get; set; }

    public CtxWriteDelegate<T> WriteValue { get; set; }

    public ISource<T> Change => myChange;

    public bool HasValue { get; private set; }

    public T Value
    {
      get
      {
        lock (myLock)
          return myValue;
      }
      set => Set(value, true);
    }

    public void Advise(Lifetime lifetime, Action<T> handler)
    {
      myChange.Advise(lifetime, handler);
      bool hasValue;
      T value;
      lock (myLock)
      {
        hasValue = HasValue;
        value = myValue;
      }
      if (hasValue && lifetime.IsAlive)
        handler(value);
    }

    /// <summary>A value set before the binding is sent once bound.</summary>
    protected override void Init(Lifetime lifetime)
    {
      base.Init(lifetime);
      T value;
      lock (myLock)
      {
        if (!HasValue)
          return;
        value = myValue;
        HasValue = false;
      }
      Set(value, true);
    }

    protected override void OnWireReceived(UnsafeReader reader) => Set(ReadValue(Ctx, reader), false);

    internal override void UseSerializers(ReflectionSerializers serializers)
    {
      ReadValue = ReadValue ?? serializers.GetReader<T>();
      WriteValue = WriteValue ?? serializers.GetWriter<T>();
    }

    /// <summary>A value equal to the one there is neither fired nor sent.</summary>
    private void Set(T value, bool local)
    {
      lock (myLock)
      {
        if (HasValue && EqualityComparer<T>.Default.Equals(myValue, value))
          return;
        myValue = value;
        HasValue = true;
        myValueLifetime?.Terminate();
        myValueLifetime = null;
        if (IsBound)
        {
          // A bindable value takes its id when bound, before the id is written.
          myValueLifetime = new LifetimeDefinition();
          BindValue(value, myValueLifetime.Lifetime);
          if (local)
            Send((ctx, writer) => WriteValue(ctx, writer, value));
        }
      }
      myChange.Fire(value);
    }
  }
}
