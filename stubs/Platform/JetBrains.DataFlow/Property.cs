// Stand-in for the platform's property: a value whose changes are fired on Change.
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public class Property<T>
  {
    private readonly object myLock = new object();
    private T myValue;

    public Property(Lifetime lifetime, string name)
    {
      Change = new Signal<T>(lifetime, name);
    }

    /// <summary>Fires the new value each time it differs from the old one.</summary>
    public Signal<T> Change { get; }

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
          if (EqualityComparer<T>.Default.Equals(myValue, value))
            return;
          myValue = value;
        }
        Change.Fire(value);
      }
    }
  }
}
