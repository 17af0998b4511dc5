// Stand-in for the protocol framework's property: a value kept in step with the other side.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.RdFramework.Util
{
  public interface IRdProperty<T>
  {
    T Value { get; set; }

    /// <summary>The handler gets the value now, when there is one, and each value set later.</summary>
    void Advise(Lifetime lifetime, Action<T> handler);
  }
}
