// Stand-in for the protocol framework's local property: a new value that differs from the old one is fired.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public class ViewableProperty<T> : IViewableProperty<T>, IReadonlyProperty<T>
  {
    private readonly Signal<T> myChange = new Signal<T>();
    private readonly object myLock = new object();
    private T myValue;

    public ViewableProperty()
    {
    }

    public ViewableProperty(T value)
    {
      myValue = value;
      HasValue = true;
    }

    public ISource<T> Change => myChange;

    public bool HasValue { get; private set; }

    public JetBrains.Platform.RdFramework.Util.Maybe<T> Maybe
    {
      get
      {
        lock (myLock)
          return HasValue ? new JetBrains.Platform.RdFramework.Util.Maybe<T>(myValue) : default;
      }
    }

    public T Value
    {
      get
      {
        lock (myLock)
          return myValue;
      }
      set
      {
        lock (myLock)
        {
          if (HasValue && EqualityComparer<T>.Default.Equals(myValue, value))
            return;
          myValue = value;
          HasValue = true;
        }
        myChange.Fire(value);
      }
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
  }
}
