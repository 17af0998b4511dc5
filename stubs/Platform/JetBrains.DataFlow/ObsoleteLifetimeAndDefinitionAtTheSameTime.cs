// Stand-in for the platform's older lifetime definition that is its lifetime at the same time: what is added to it is
// disposed when it is terminated.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public class ObsoleteLifetimeAndDefinitionAtTheSameTime : LifetimeDefinition
  {
    public void Add(IDisposable disposable) => OnTermination(disposable.Dispose);

    /// <summary>Disposes the object (a property, say), when it is disposable, when it is terminated.</summary>
    public void Add(object item) => OnTermination(() => (item as IDisposable)?.Dispose());

    /// <summary>Runs the action when it is terminated.</summary>
    public void AddAction(Action action) => Lifetime.OnTermination(action);

    /// <summary>It is its lifetime at the same time.</summary>
    public static implicit operator Lifetime(ObsoleteLifetimeAndDefinitionAtTheSameTime definition) => definition.Lifetime;
  }
}
