// Stand-in for the platform's signal that carries no value of interest: handlers advised for a lifetime are called on each fire.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public interface ISimpleSignal : ISignal<bool>
  {
    void Advise(Lifetime lifetime, Action handler);

    /// <summary>Calls the handlers.</summary>
    void Fire();
  }
}
