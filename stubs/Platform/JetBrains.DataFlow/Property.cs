// Stand-in for the platform's property: a value whose changes are fired on Change (the arguments made by a handler then
// have the old value too), after BeforeChange, whose handlers may cancel a change. A property made read-only with a
// token (StandardPreconditions.EnsureReadonly) takes new values only through that token.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public class Property<T> : IProperty<T>, IDisposable
  {
    private readonly object myLock = new object();
    private readonly string myName;
    private T myValue;
    private StandardPreconditions.ReadonlyToken myReadonlyToken;

    public Property(Lifetime lifetime, string name)
    {
      myName = name;
      Change = new Signal<T>(lifetime, name);
    }

    public Property(Lifetime lifetime, string name, T initialValue) : this(lifetime, name)
    {
      Value = initialValue;
    }

    /// <summary>The flag is the platform's; the stand-in fires each change alike.</summary>
    public Property(Lifetime lifetime, string name, T value, bool flag) : this(lifetime, name, value)
    {
    }

    /// <summary>The flag is the platform's; the stand-in fires each change alike.</summary>
    public Property(string name, T value, bool flag) : this(name, value)
    {
    }

    public Property(string name)
    {
      myName = name;
      Change = new Signal<T>();
    }

    /// <summary>A property named by its id.</summary>
    public Property(PropertyId<T> id) : this(id.ToString())
    {
    }

    public Property(string name, T value) : this(name)
    {
      myValue = value;
    }

    /// <summary>Fires the new value each time it differs from the old one.</summary>
    public Signal<T> Change { get; }

    /// <summary>Fires before each change; a handler that sets Cancel keeps the old value.</summary>
    public Signal<BeforePropertyChangedEventArgs<T>> BeforeChange { get; } = new Signal<BeforePropertyChangedEventArgs<T>>("BeforeChange");

    public string Id => myName;

    /// <summary>Ends the property: the handlers of its changes are dropped.</summary>
    public void Dispose() => Change.ClearHandlers();

    public T Value
    {
      get
      {
        lock (myLock)
          return myValue;
      }
      set
      {
        if (myReadonlyToken != null)
          throw new InvalidOperationException($"The property {myName} is read-only; {myReadonlyToken} sets it.");
        SetValue(value);
      }
    }

    /// <summary>Only the token given may set the value from now on.</summary>
    internal void MakeReadonly(StandardPreconditions.ReadonlyToken token)
    {
      if (myReadonlyToken != null && myReadonlyToken != token)
        throw new InvalidOperationException($"The property {myName} is read-only already; {myReadonlyToken} sets it.");
      myReadonlyToken = token;
    }

    internal void SetValue(T value, StandardPreconditions.ReadonlyToken token)
    {
      if (myReadonlyToken != null && myReadonlyToken != token)
        throw new InvalidOperationException($"The property {myName} is read-only; {myReadonlyToken} sets it, not {token}.");
      SetValue(value);
    }

    public void SetValue(T value)
    {
      T old;
      lock (myLock)
      {
        if (EqualityComparer<T>.Default.Equals(myValue, value))
          return;
        old = myValue;
      }
      var before = new BeforePropertyChangedEventArgs<T>(old, value);
      BeforeChange.Fire(before);
      if (before.Cancel)
        return;
      lock (myLock)
        myValue = value;
      PropertyChangedEventArgs<T>.Firing(old, () => Change.Fire(value));
    }
  }
}
