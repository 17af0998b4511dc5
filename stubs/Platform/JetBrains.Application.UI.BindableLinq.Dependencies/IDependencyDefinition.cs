// Stand-in for the platform's definition of what a bindable query depends on, which makes it evaluate again.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.BindableLinq.Dependencies
{
  public interface IDependencyDefinition
  {
    /// <summary>Calls the handler each time the dependency changes, while the lifetime lasts.</summary>
    void Advise(Lifetime lifetime, Action handler);
  }
}
