// Stand-in for the platform's signal that carries no value of interest: handlers advised without one are called on each fire.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public class SimpleSignal : Signal<bool>, ISimpleSignal
  {
    /// <summary>The name is for reading only.</summary>
    public SimpleSignal(string name)
    {
    }

    /// <summary>A signal that drops its handlers when the lifetime ends; the name is for reading only.</summary>
    public SimpleSignal(Lifetime lifetime, string name) : base(lifetime, name)
    {
    }

    public void Advise(Lifetime lifetime, Action handler) => Advise(lifetime, _ => handler());

    public void Fire() => Fire(true);
  }
}
