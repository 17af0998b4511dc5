// Stand-in for the platform's dependencies of bindable queries.
using System;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.BindableLinq.Dependencies
{
  public static class Dependency
  {
    /// <summary>A dependency that changes each time the signal fires.</summary>
    public static IDependencyDefinition FromSignal<T>(ISignal<T> signal) => new SignalDependency<T>(signal);

    private sealed class SignalDependency<T> : IDependencyDefinition
    {
      private readonly ISignal<T> mySignal;

      public SignalDependency(ISignal<T> signal)
      {
        mySignal = signal;
      }

      public void Advise(Lifetime lifetime, Action handler) => mySignal.Advise(lifetime, _ => handler());
    }
  }
}
